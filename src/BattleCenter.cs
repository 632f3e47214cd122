using UnityEngine;

/// <summary>
/// Marks the player as the centre of the battle: the main target, or the plane that a tutorial
/// hands over to the fight.
/// </summary>
public class BattleCenter : MonoBehaviour
{
}
