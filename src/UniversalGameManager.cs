/*
 * Base behaviour shared by every mini-game. OpenGame shows the blackout and intro panel, switches
 * the options help to the game's own text and narration, and rewires the quit button. PlayGame
 * hides the overlays, and WinGame and LoseGame bring back the blackout with the matching result
 * panel. CloseGame restores the menu help and hides everything. The methods are virtual so each
 * game can extend them, and the hidden panel references must be assigned before OpenGame runs.
 */
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class UniversalGameManager : MonoBehaviour
{
    [Header("UniversalGameManager")]
    public string title;
    [TextArea(1, 10)] public string description;
    [TextArea(1, 10)] public string onWin;
    [TextArea(1, 10)] public string onLose;
    [TextArea(1, 10)] public string help;
    [HideInInspector] public bool isDone = false;
    [HideInInspector] public GameObject blackout;
    [HideInInspector] public GameObject gameIntro;
    [HideInInspector] public GameObject gameWin;
    [HideInInspector] public GameObject gameLose;
    [HideInInspector] public OptionsManager options;
    public Sound helpNarration;
    public int page;
    public Button quit;

    private void OnValidate()
    {
        // Runs in the editor, where a blank or whitespace-only title becomes the GameObject's
        // name.
        if (string.IsNullOrEmpty(title.Trim())) title = name;
    }

    public virtual void OpenGame()
    {
        blackout.SetActive(true);
        gameIntro.SetActive(true);
        TMP_Text[] texts = gameIntro.GetComponentsInChildren<TMP_Text>();
        // Relies on the order of the child texts: the first is the heading and the second is the
        // body.
        texts[0].text = title;
        texts[1].text = description;

        options = FindObjectOfType<OptionsManager>();
        options.ChangeHelp(help, helpNarration);

        BookManager book = FindObjectOfType<BookManager>();
        // Clearing the listeners first stops repeated openings from stacking several CloseGame
        // calls.
        quit.onClick.RemoveAllListeners();
        quit.onClick.AddListener(() => { book.CloseGame(); });
        quit.AddComponent<Variables>();
        Variables.Object(quit).Set("Hover", "Sair do jogo");
        // Passing true lets FindObjectOfType find the Hover component even while it is inactive.
        FindObjectOfType<Hover>(true).AssignTrigger(quit.gameObject);

        gameObject.SetActive(true);
    }

    public virtual void CloseGame()
    {
        TMP_Text[] texts = gameIntro.GetComponentsInChildren<TMP_Text>();
        texts[0].text = "There is no game...";
        texts[1].text = "You shouldn't be here...";
        // Needs options to have been set by an earlier OpenGame.
        options.ChangeHelp(Helps.Menu);

        gameObject.SetActive(false);
        blackout.SetActive(false);
        gameIntro.SetActive(false);
        gameWin.SetActive(false);
        gameLose.SetActive(false);
    }

    public virtual void PlayGame()
    {
        blackout.SetActive(false);
        gameIntro.SetActive(false);
        gameWin.SetActive(false);
        gameLose.SetActive(false);
    }

    public virtual void WinGame()
    {
        // Only a win sets isDone, and losing leaves it unchanged.
        isDone = true;

        blackout.SetActive(true);
        gameWin.SetActive(true);
        gameWin.GetComponentsInChildren<TMP_Text>()[1].text = onWin;
    }

    public virtual void LoseGame()
    {
        blackout.SetActive(true);
        gameLose.SetActive(true);
        gameLose.GetComponentsInChildren<TMP_Text>()[1].text = onLose;
    }
}
