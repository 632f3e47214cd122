/*
 * A checkpoint ring or tutorial step. The player's first pass plays a ding and activates nextRing.
 * A plain ring then destroys itself. A ring with UIComponent instead hides its meshes, shows that
 * panel, adds BattleCenter to the player, enables the player's minimap item, and types
 * textToDisplay letter by letter before deactivating. Enabling such a ring nearly freezes time and
 * hides gameplay controls, and TutorialManager is the path that restores them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RingCollisionEnabler : MonoBehaviour {

    public GameObject nextRing, UIComponent;
    public string textToDisplay;
    bool passed;

    void OnTriggerEnter(Collider col)
    {
        // Compares the root, so any child collider of the player counts, and passed stops a second
        // trigger.
        if (col.transform.root.CompareTag("Player") && !passed)
        {
            NextTarget();
        }
    }

   public void NextTarget()
    {
        passed = true;
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.dingSoundEffect();
        }
        if (nextRing != null)
        {
            nextRing.SetActive(true);
        }
        if (UIComponent)
        {
            MeshRenderer[] mesh = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < mesh.Length; i++)
            {
                mesh[i].enabled = false;
            }
            UIComponent.SetActive(true);
            UIComponent.GetComponentInChildren<Text>().text = string.Empty;
            Gameplay_Script_Handler.gsh.player.AddComponent<BattleCenter>();
            Gameplay_Script_Handler.gsh.player.GetComponent<bl_MiniMapItem>().enabled = true;
            StartCoroutine(TypeText(UIComponent.GetComponentInChildren<Text>()));
        }

        else
        {
            Destroy(gameObject);
        }
    }

    IEnumerator TypeText(Text textBox)
    {
        textBox.text = string.Empty;
        char[] array = textToDisplay.ToCharArray();
        // Restores normal time, and the realtime wait ties the 0.04 s per character to real
        // seconds, so 50 characters take 2 seconds.
        Time.timeScale = 1;
        for (int i = 0; i < array.Length; i++)
        {
            textBox.text += array[i];
            yield return new WaitForSecondsRealtime(0.04f);
        }
        yield return null;
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        if (UIComponent)
        {
            // Only rings with a panel pause gameplay, and the near-zero scale holds until TypeText
            // or TutorialManager sets it back to 1.
            Time.timeScale = 0.0001f;
            Gameplay_Script_Handler.gsh.hide_all_game_play_buttons();
            Gameplay_Script_Handler.gsh.Map.SetActive(false);
        }
    }

    public void TutorialManager()
    {
        // Slows time first; with a panel, TypeText sets it back to 1 when it starts, and otherwise
        // the else branch does.
        Time.timeScale = 0.0001f;
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.dingSoundEffect();
        }
        if (nextRing != null)
        {
            nextRing.SetActive(true);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        GetComponent<Image>().enabled = false;
        if (UIComponent)
        {
            MeshRenderer[] mesh = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < mesh.Length; i++)
            {
                mesh[i].enabled = false;
            }
            UIComponent.SetActive(true);
            UIComponent.GetComponentInChildren<Text>().text = string.Empty;
            Gameplay_Script_Handler.gsh.player.AddComponent<BattleCenter>();
            Gameplay_Script_Handler.gsh.player.GetComponent<bl_MiniMapItem>().enabled = true;
            StartCoroutine(TypeText(UIComponent.GetComponentInChildren<Text>()));
        }

        else
        {
            Time.timeScale = 1;
            gameObject.SetActive(false);
        }
        Gameplay_Script_Handler.gsh.show_all_game_play_buttons();
        Gameplay_Script_Handler.gsh.Map.SetActive(true);

    }
}
