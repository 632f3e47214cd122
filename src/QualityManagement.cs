using UnityEngine;

/// <summary>
/// The device's quality level, set in the scene: high-end devices show post-processing effects.
/// </summary>
public class QualityManagement : MonoBehaviour
{
    public static QualityManagement instance;
    public bool isHighEndDevice;

    void Awake()
    {
        instance = this;
    }
}
