// Stand-in for the CnControls on-screen joystick: the host sets the axes that the stick would.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }
    }
}
