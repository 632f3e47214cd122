using System;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each test starts a fresh install at the splash, with the scenes that example/ builds, and
/// drives them through the scripts' own handlers, frames and contacts.
/// </summary>
public abstract class Session
{
    protected Session()
    {
        Engine.Reset();
        CnInputManager.axes.Clear();
        CaldalinSDK.Instance.paid = false;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Wait(0.1f);
    }

    protected static Menus_Script_Handler Menu { get { return Menus_Script_Handler.msh; } }
    protected static MyStoreHandler Store { get { return MyStoreHandler.myStoreInstance; } }
    protected static Gameplay_Script_Handler Game { get { return Gameplay_Script_Handler.gsh; } }

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
            Engine.Frame();
    }

    protected static GameObject Find(string name) { return Engine.Find(name); }
    protected static bool On(string name) { return Find(name).activeSelf; }
    protected static string TextOf(string name) { return Find(name).GetComponent<Text>().text; }
    protected static float Fill(string name) { return Find(name).GetComponent<Image>().fillAmount; }
    protected static bool Interactable(string name) { return Find(name).GetComponent<Button>().interactable; }

    protected static void Touch(string name, GameObject other)
    {
        Find(name).SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    // The splash tapped and the menu past its loading screen.
    protected static void OpenMenu()
    {
        Find("Splash").SendMessage("clickMethod");
        Wait(2);
    }

    // A level loaded as the menu, next and restart load it, up to its objective.
    protected static void Load(int level)
    {
        PlayerPrefs.SetInt("Selected_level", level);
        SceneManager.LoadScene(2);
        Wait(4.5f);
    }

    // The objective confirmed and the level under way.
    protected static GameObject Fly(int level)
    {
        Load(level);
        Game.Ok_dailoug_pressed();
        Wait(1);
        return Game.player;
    }
}
