using UnityEngine;

/// <summary>
/// The hit points of a plane, gun or target. At 0 HP the object is destroyed and its wreck, if it
/// has one, put in its place; the kill of anything but the player counts one target.
/// </summary>
public class DamageManager : MonoBehaviour
{
    public float HP = 100;
    public GameObject Wreck;

    public void ApplyDamage(int damage, GameObject attacker)
    {
        HP -= damage;
        if (HP > 0)
            return;
        if (Wreck)
            Instantiate(Wreck, transform.position, transform.rotation);
        Destroy(gameObject);
        if (!CompareTag("Player"))
            Gameplay_Script_Handler.gsh.currentTarget++;
    }
}
