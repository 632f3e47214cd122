// Stand-in for the minimap plug-in: its camera's target and the marker on a tracked object. Nothing
// is drawn.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}

public class bl_MiniMapItem : MonoBehaviour
{
}
