using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BackCoverManager : MonoBehaviour
{
    // UI elements to show game progress

    public TMP_Text title;
    public Image medalSlot;
    public GameObject[] gameObjects = new GameObject[3];
    public Transform infoBox;

    public Sprite medalEmpty;
    public Sprite medalBronze;
    public Sprite medalSilver;
    public Sprite medalGold;

    public Sprite done;
    public Sprite notDone;

    public Slider progress;
    public Button info;

    [HideInInspector] public bool infoOpen;

    /// <summary>
    /// Checks if array needs to be resized.
    /// </summary>
    private void OnValidate()
    {
        if (gameObjects.Length != 3)
        {
            Array.Resize(ref gameObjects, 3);
        }
    }

    /// <summary>
    /// Initiates all texts for games.
    /// </summary>
    /// <param name="text">Book title to initiate.</param>
    /// <param name="games">Array of games imported from the ScriptableObject.</param>
    public void Init(string text, UniversalGameManager[] games, float readPages, float numPages)
    {
        Init(text, games);
        CalculateProgress(games, readPages, numPages);
    }

    /// <summary>
    /// Initiates all texts for games.
    /// </summary>
    /// <param name="text">Book title to initiate.</param>
    /// <param name="games">Array of games imported from the ScriptableObject part of the book.</param>
    public void Init(string text, UniversalGameManager[] games)
    {
        if (title != null) title.text = text;

        for (int i = 0; i < 3; i++)
        {
            gameObjects[i].GetComponentsInChildren<TMP_Text>()[0].text = games[i].title;
            gameObjects[i].GetComponentsInChildren<TMP_Text>()[1].text = "Pág. " + games[i].page;

            gameObjects[i].GetComponentInChildren<Image>().sprite = games[i].isDone ? done : notDone;
            gameObjects[i].GetComponentInChildren<Image>().color = games[i].isDone ? Color.green : Color.red;
        }
    }

    /// <summary>
    /// Calculates progress through games as well as reading progress.
    /// </summary>
    /// <param name="games">Array of games imported from the ScriptableObject.</param>
    public void CalculateProgress(UniversalGameManager[] games, float readPages, float numPages)
    {
        int done = 0;

        for (int i = 0; i < 3; i++)
        {
            if (games[i].isDone)
            {
                gameObjects[i].GetComponentInChildren<Image>().sprite = this.done;
                gameObjects[i].GetComponentInChildren<Image>().color = Color.green;
                done++;
            }
        }

        progress.value = 0f;

        if (readPages == numPages)
        {
            progress.value += 50f;
            progress.value += done switch
            {
                1 => 15,
                2 => 30,
                3 => 50,
                _ => 0
            };
        }
        else
        {
            progress.value += 25 * done;
        }

        progress.GetComponentInChildren<TMP_Text>().text = progress.value.ToString() + '%';

        if (progress.value < 50)
        {
            medalSlot.sprite = medalEmpty;
        }
        else if (progress.value < 75)
        {
            medalSlot.sprite = medalBronze;
        }
        else if (progress.value < 100)
        {
            medalSlot.sprite = medalSilver;
        }
        else
        {
            medalSlot.sprite = medalGold;
        }
    }

    /// <summary>
    /// Initiates the coroutine to scale the info box.
    /// </summary>
    public void ToggleInfo()
    {
        StartCoroutine(ToggleInfoBox());
    }

    /// <summary>
    /// Scales up or down the info box, according to current state.
    /// </summary>
    /// <returns></returns>
    public IEnumerator ToggleInfoBox()
    {
        Vector3 from = infoOpen ? Vector3.one : Vector3.zero;
        Vector3 to = infoOpen ? Vector3.zero : Vector3.one;

        infoOpen = !infoOpen;

        float t = 0;

        while (t < 1f)
        {
            t += Time.deltaTime * 4;

            infoBox.localScale = Vector3.Lerp(from, to, t);

            yield return null;
        }

        infoBox.localScale = to;
    }

}
