using UnityEngine;

/// <summary>
/// Flies its object forward at Speed. TurnControl turns it left or right and the y of AxisControl
/// climbs or dives it, both at up to 60 degrees a second; SpeedUp adds up to half the speed again.
/// Each input holds until it is set again.
/// </summary>
public class FlightSystem : MonoBehaviour
{
    public float Speed = 50;
    public float Fuel = 100;
    public float MaxFuel = 100;
    public bool SimpleControl;
    public bool DirectVelocity = true;
    public WeaponController WeaponControl;

    float turn, climb, throttle, yaw, pitch;

    public void AxisControl(Vector2 axis)
    {
        climb = axis.y;
    }

    public void TurnControl(float input)
    {
        turn = input;
    }

    public void SpeedUp(float input)
    {
        throttle = input;
    }

    void Update()
    {
        yaw += turn * 60 * Time.deltaTime;
        pitch += climb * 60 * Time.deltaTime;
        double y = yaw * System.Math.PI / 180, p = pitch * System.Math.PI / 180;
        Vector3 forward = new Vector3((float)(System.Math.Sin(y) * System.Math.Cos(p)), (float)System.Math.Sin(p), (float)(System.Math.Cos(y) * System.Math.Cos(p)));
        transform.position = transform.position + forward * (Speed * (1 + throttle / 2) * Time.deltaTime);
    }
}
