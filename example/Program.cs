// The start: does Unity's part. Registers the three scene builders, loads the splash, then runs
// the commands on standard input, one a line, as the phone's user and the engine would.
using System;
using System.Globalization;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
SceneManager.LoadScene(0);
Frames(1);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    try
    {
        Run(words);
    }
    catch (Exception e)
    {
        Print(e);
    }
}

static void Run(string[] w)
{
    GameObject target = w[0] == "send" || w[0] == "slide" || w[0] == "show" ? Engine.Find(w[1]) : null;
    if (w[0] == "wait")
        Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60));
    else if (w[0] == "axis")
        CnInputManager.axes[w[1]] = float.Parse(w[2], CultureInfo.InvariantCulture);
    else if (w[0] != "send" && w[0] != "slide" && w[0] != "show")
        Console.WriteLine("Unknown command " + w[0]);
    else if (target == null)
        Console.WriteLine("No object " + w[1]);
    else if (w[0] == "send")
    {
        // An argument that names an object with a collider is a contact with it.
        GameObject other = w.Length > 3 ? Engine.Find(w[3]) : null;
        Collider contact = other != null ? other.GetComponent<Collider>() : null;
        target.SendMessage(w[2], w.Length < 4 ? null : contact != null ? contact : (object)w[3]);
    }
    else if (w[0] == "slide")
        target.GetComponent<Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture);
    else
        Show(target, "");
}

// Runs frames; an exception that a script throws is printed and the run goes on, as Unity logs it.
static void Frames(int count)
{
    for (int i = 0; i < count; i++)
    {
        try
        {
            Engine.Frame();
        }
        catch (Exception e)
        {
            Print(e);
        }
    }
}

static void Print(Exception e)
{
    Console.WriteLine(e.GetType().Name + ": " + e.Message);
}

static void Show(GameObject o, string indent)
{
    string s = indent + o.name + (o.activeSelf ? " on " : " off ") + o.transform.position;
    if (o.GetComponent<Text>() != null)
        s += " text \"" + o.GetComponent<Text>().text + "\"";
    if (o.GetComponent<Image>() != null)
        s += " fill " + o.GetComponent<Image>().fillAmount.ToString("0.###", CultureInfo.InvariantCulture);
    if (o.GetComponent<Button>() != null)
        s += o.GetComponent<Button>().interactable ? " interactable" : " not interactable";
    if (o.GetComponent<Slider>() != null)
        s += " value " + o.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
    Console.WriteLine(s);
    for (int i = 0; i < o.transform.childCount; i++)
        Show(o.transform.GetChild(i).gameObject, indent + "  ");
}
