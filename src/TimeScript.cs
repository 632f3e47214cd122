/*
 * Counts TimerVal down once a second and shows it as seconds or mm:ss, turning red and animated
 * under 30; at zero, if initalized is set, it calls the level-fail dialog once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimeScript : MonoBehaviour {
	float val = 1;
	float minutes;
	float seconds;
	float temp;

	public Text TimerText;
	public float TimerVal;
	public bool mm_ss = false;
	public bool Stop = false;
	public bool initalized = false;
	void Start () {
		val = 1 / TimerVal;
		TimerText.text = TimerVal.ToString ();
	}

	void OnEnable()
	{
		StartCoroutine (TimeCounter ());
	}

	IEnumerator TimerStart()
	{
		yield return new WaitForSeconds (3f);
		StartCoroutine (TimeCounter ());
	}

	IEnumerator TimeCounter()
	{
		yield return new WaitForSeconds (1f);
		if(!Stop)TimerVal--;
		if (mm_ss) {
			// For example, 125 gives minutes 2 and seconds 5, shown as "02:05".
			minutes = Mathf.Floor (TimerVal / 60);
			seconds = TimerVal % 60;
			if(!Stop)TimerText.text = string.Format ("{0:00}:{1:00}", minutes, seconds);
		} else {
			if(!Stop)TimerText.text = TimerVal.ToString ();
		}
		if (TimerVal < 30) {
			TimerText.color = Color.red;
			if(!TimerText.gameObject.GetComponent<Animator>().enabled){
				TimerText.gameObject.GetComponent<Animator> ().enabled = true;
			}
		}
		// Each run starts the next, so ticks repeat every second; Stop only freezes the value and
		// text.
		StartCoroutine(TimeCounter());
	}
	void Update(){
		if (TimerVal == 0) {
			if (initalized && !Stop) {
				// Setting Stop and clearing initalized keep the fail call from repeating on later
				// frames.
				Stop = true;
				initalized = false;
				Gameplay_Script_Handler.gsh.level_fail_dailoug ();
			}
		} 
	}
}
