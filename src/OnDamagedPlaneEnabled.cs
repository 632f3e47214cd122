/*
 * Each time this object is enabled, it waits six seconds of scaled game time, then calls
 * Gameplay_Script_Handler.gsh.level_fail_dailoug.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnDamagedPlaneEnabled : MonoBehaviour
{
	void OnEnable () {
        StartCoroutine(deleyLevelFail());
    }
    IEnumerator deleyLevelFail()
    {
        yield return new WaitForSeconds(6f);
        Gameplay_Script_Handler.gsh.level_fail_dailoug();
    }
}
