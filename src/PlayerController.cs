/*
 * On each LateUpdate, while Active is set and a FlightSystem is present, feeds CnControls joystick
 * axes into the FlightSystem. It also launches weapons on every frame while the Fire(true) flag
 * stays set.
 */
using UnityEngine;

[RequireComponent(typeof(FlightSystem))]
public class PlayerController : MonoBehaviour {

    public bool Active = true;
    private Vector2 v2;
    public GameObject boostEffect;
    private FlightSystem flight;
    private FlightView View;
    private bool shouldShoot;
    // Use this for initialization
    void Start () {
        flight = GetComponent<FlightSystem>();
        // FlightView comes from the gameplay fighter camera, which SwitchCamera later calls into.
        View = Gameplay_Script_Handler.gsh.fighterCamera.GetComponent<FlightView>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (!flight || !Active) return;
        Controller();
    }

    void Controller()
    {
        flight.SimpleControl = true;
        // The vertical axis is negated for AxisControl but passed unchanged to SpeedUp, so one
        // stick value drives both calls.
        v2 = new Vector2(CnControls.CnInputManager.GetAxis("Horizontal"), -CnControls.CnInputManager.GetAxis("Vertical"));
        flight.AxisControl(v2);
        flight.DirectVelocity = false;
        flight.TurnControl(CnControls.CnInputManager.GetAxis("Horizontal"));
        flight.SpeedUp(CnControls.CnInputManager.GetAxis("Vertical"));
        if (shouldShoot)
        {   
            flight.WeaponControl.LaunchWeapon();
        }
    }
    public void Fire(bool should)
    {
        shouldShoot = should;
    }
    public void SwitchCamera()
    {
        View.SwitchCameras();
    }
}
