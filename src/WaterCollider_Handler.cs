/*
 * Sinks the plane once when a collider tagged Body or Player enters this water trigger: it hides
 * gameplay buttons, detaches the flight camera, spawns a splash at the player, applies 100 damage
 * after 0.04 real seconds, then shows the level-fail dialog after four seconds.
 */
using UnityEngine;
using System.Collections;

public class WaterCollider_Handler : MonoBehaviour {
	public GameObject WaterSplash;
	// Set when the plane sinks, so its other colliders touching the water do nothing.
	bool sank;
	private void OnTriggerEnter(Collider col)
	{
		
		if ((col.transform.CompareTag ("Body") || col.transform.CompareTag("Player")) && !sank)
		{
			sank = true;
			planeSank ();
			Instantiate(WaterSplash, Gameplay_Script_Handler.gsh.player.transform.position, Gameplay_Script_Handler.gsh.player.transform.rotation);
			StartCoroutine (DelayedExplosion (col));
		}
	}

	IEnumerator DelayedExplosion(Collider col)
	{
		// Realtime wait ignores Time.timeScale, unlike the scaled four-second wait below.
		yield return new WaitForSecondsRealtime (0.04f);
		Gameplay_Script_Handler.gsh.player.GetComponent<DamageManager>().ApplyDamage (100, col.gameObject);
	}
	void planeSank()
	{
		Gameplay_Script_Handler.gsh.hide_all_game_play_buttons ();
		Gameplay_Script_Handler.gsh.fighterCamera.GetComponent<FlightView>().Target = null;
		StartCoroutine (delayedLevelFail ());
	}

	IEnumerator delayedLevelFail()
	{
		yield return new WaitForSeconds (4f);
		Gameplay_Script_Handler.gsh.level_fail_dailoug ();
	}
}
