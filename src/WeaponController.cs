using UnityEngine;

/// <summary>
/// The weapons of a plane or gun by index: 0 the gun, 1 the missile or flak. A launch hits the
/// nearest other DamageManager with that weapon's damage, at most once in its FireRate seconds;
/// shootAA keeps the current weapon firing every frame.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public int CurrentWeapon;
    public bool shootAA;
    public int[] Damage = { 10, 50 };
    public float[] FireRate = { 0.1f, 1 };

    float[] nextLaunch = new float[2];

    void Update()
    {
        if (shootAA)
            LaunchWeapon();
    }

    public void LaunchWeapon()
    {
        LaunchWeapon(CurrentWeapon);
    }

    public void LaunchWeapon(int index)
    {
        if (Time.time < nextLaunch[index])
            return;
        nextLaunch[index] = Time.time + FireRate[index];
        DamageManager nearest = null;
        foreach (DamageManager target in FindObjectsOfType<DamageManager>())
            if (target.transform.root != transform.root && (nearest == null || Vector3.Distance(target.transform.position, transform.position) < Vector3.Distance(nearest.transform.position, transform.position)))
                nearest = target;
        if (nearest)
            nearest.ApplyDamage(Damage[index], transform.root.gameObject);
    }
}
