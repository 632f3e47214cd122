// Stand-in for the inspector plug-in's SeparatorAttribute: a header over fields in the Unity editor.
using UnityEngine;

public class SeparatorAttribute : PropertyAttribute
{
    public SeparatorAttribute(string title) { }
}
