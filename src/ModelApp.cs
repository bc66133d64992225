/*
 * Holds one other-app entry, with every field starting empty rather than null.
 */
using UnityEngine;

public class ModelApp
{
    public string link;
    public string img;
    public string name;

    public ModelApp()
    {
        link = string.Empty;
        img = string.Empty;
        name = string.Empty;
    }
}
