using UnityEngine;

/// <summary>
/// The chase camera: each frame it takes its place at its view's offset from Target, behind the
/// plane or in its cockpit. SwitchCameras changes to the next view; with no target it stays put.
/// </summary>
public class FlightView : MonoBehaviour
{
    public GameObject Target;
    public Vector3[] Offsets = { new Vector3(0, 5, -20), new Vector3(0, 1, 2) };

    int view;

    public void SwitchCameras()
    {
        view = (view + 1) % Offsets.Length;
    }

    void LateUpdate()
    {
        if (Target)
            transform.position = Target.transform.position + Offsets[view];
    }
}
