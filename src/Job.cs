/*
 * Serializable record pairing a name and hint with an icon sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class Job
{
    public string name;
    public string hint;
    public Sprite icon;
}
