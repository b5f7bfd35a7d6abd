/*
 * Asset data for one floating item: sprite, kind and info text.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Drifter", menuName = "Drifter", order = 1)]
public class DrifterScriptableObject : ScriptableObject
{
    public Sprite Icon;
    public Drifter Drifter;
    public string Info;
}
