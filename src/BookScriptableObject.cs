using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Book", menuName = "Book")]
public class BookScriptableObject : ScriptableObject
{
    public string Title;
    public List<Page> Pages = new();
    public Sprite FrontCover;
    public Sprite FullCover;
    public UniversalGameManager[] Games = new UniversalGameManager[3];

    /// <summary>
    /// Sets the title as the file name.
    /// </summary>
    private void Awake()
    {
        Title = name;
    }

    /// <summary>
    /// Sets the title as the file name and checks if the game array needs resize.
    /// </summary>
    private void OnValidate()
    {
        if (Games.Length != 3)
        {
            Array.Resize(ref Games, 3);
        }

        if (Title == string.Empty)
        {
            Title = name;
        }

        for (int i = 0; i < Pages.Count; i++)
        {
            if (Pages[i].Narration.clip != null)
            {
                if (Pages[i].Narration.name.Trim() == string.Empty)
                {
                    Pages[i].Narration.name = Pages[i].Narration.clip.name;
                }
            }
        }
    }
}
