/*
 * Drives a sliding options panel: ToggleOptions slides it in or out and spins its button, while
 * SwitchState moves and resizes it to show one of the main, sound, screen or help views. Both
 * animations hide every view first and reveal the chosen one only after the motion ends. The
 * public state field records which view is showing. The ChangeHelp overloads set the help text and
 * the narration that ReadHelp later plays through the AudioManager.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class OptionsManager : MonoBehaviour
{
    public Transform options;
    public Transform optsBtn;
    public Transform mainOpts;
    public Transform soundOpts;
    public Transform screenOpts;
    public Transform help;
    public TMP_Text helpTxt;
    [TextArea(1, 10)] public string menuHelp;
    [TextArea(1, 10)] public string loginHelp;
    [TextArea(1, 10)] public string registerHelp;
    public AudioManager audioManager;
    public Options state = Options.Closed;
    public Sound currNarr;
    public Sound menuNarr;
    public Sound loginNarr;
    public Sound registerNarr;

    public void ToggleOptions()
    {
        // A sub-view is reset to Main before sliding, so Slide reads a state that is not Closed
        // and closes the panel.
        if (state != Options.Closed && state != Options.Main) SwitchState("main");
        StartCoroutine(Slide());
    }

    IEnumerator Slide()
    {
        mainOpts.gameObject.SetActive(false);
        soundOpts.gameObject.SetActive(false);
        screenOpts.gameObject.SetActive(false);
        help.gameObject.SetActive(false);

        // Opening from Closed gives dir 1, which means x 200 and a 180° button turn; closing gives
        // dir -1, which means x -200 and 0°.
        int dir = (state == Options.Closed) ? 1 : -1;

        float t = 0f;
        while (t < 1f)
        {
            // t reaches 1 after about a quarter second, and each frame moves by t/4 of the
            // remaining distance, so the lines after the loop snap exactly onto the target.
            t += Time.deltaTime * 4;
            options.localPosition = Vector3.Lerp(options.localPosition, new Vector3(200 * dir, 0), t / 4);
            optsBtn.localRotation = Quaternion.Lerp(optsBtn.localRotation, Quaternion.Euler(new Vector3(0, 0, 90 + 90 * dir)), t / 4);
            yield return null;
        }
        options.localPosition = new Vector3(200 * dir, 0);
        optsBtn.localRotation = Quaternion.Euler(new Vector3(0, 0, 90 + 90 * dir));

        // State changes only after the slide ends, and the Main layout in Scale sits at x 200, the
        // same as the opened position.
        state = dir == 1 ? Options.Main : Options.Closed;
        mainOpts.gameObject.SetActive(true);
        StopCoroutine(Slide());
    }

    public void SwitchState(string state)
    {
        // Any string that is not recognised falls back to Main.
        this.state = state switch
        {
            "sound" => Options.Sound,
            "screen" => Options.Screen,
            "help" => Options.Help,
            _ => Options.Main,
        };

        mainOpts.gameObject.SetActive(false);
        soundOpts.gameObject.SetActive(false);
        screenOpts.gameObject.SetActive(false);
        help.gameObject.SetActive(false);

        StartCoroutine(Scale());
    }

    IEnumerator Scale()
    {
        // Closed has no case here and takes the Main size and position.
        Vector2 size = state switch
        {
            Options.Screen => new(500, 300),
            Options.Help => new(500, 400),
            Options.Sound => new(300, 100),
            _ => new(250, 100)
        };
        Vector3 pos = state switch
        {
            Options.Screen => new(325, -100),
            Options.Help => new(325, -150),
            Options.Sound => new(225, 0),
            _ => new(200, 0),
        };
        RectTransform rect = options.GetComponent<RectTransform>();

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 4;
            // Lerping by t itself lands on the target once t reaches 1, after about 0.25 seconds.
            options.localPosition = Vector3.Lerp(options.localPosition, pos, t);
            rect.sizeDelta = Vector2.Lerp(rect.sizeDelta, size, t);
            yield return null;
        }
        options.localPosition = pos;
        rect.sizeDelta = size;

        // Closed has no case, so no view is shown for it.
        switch (state)
        {
            case Options.Main:
                mainOpts.gameObject.SetActive(true);
                break;
            case Options.Sound:
                soundOpts.gameObject.SetActive(true);
                break;
            case Options.Screen:
                screenOpts.gameObject.SetActive(true);
                break;
            case Options.Help:
                help.gameObject.SetActive(true);
                break;
        }

        StopCoroutine(Scale());
    }

    public void ChangeHelp(Helps help)
    {
        helpTxt.text = help switch
        {
            Helps.Login => loginHelp,
            Helps.Register => registerHelp,
            _ => menuHelp,
        };

        currNarr = help switch
        {
            Helps.Login => loginNarr,
            Helps.Register => registerNarr,
            _ => menuNarr
        };
    }

    /// <summary>
    /// Lets a mini-game show its own help text and narration in place of the preset ones.
    /// </summary>
    public void ChangeHelp(string help, Sound narr)
    {
        helpTxt.text = help;
        currNarr = narr;
    }

    public void ChangeHelp(int help)
    {
        // Values above 3 are ignored, and any value that is not Login or Register shows the menu
        // help.
        if (help <= 3) ChangeHelp((Helps)help);
    }

    public void ReadHelp()
    {
        // Plays whichever narration the latest ChangeHelp call stored.
        audioManager.PlayImported(currNarr);
    }
}

public enum Options
{
    Closed,
    Main,
    Sound,
    Screen,
    Help
}

public enum Helps
{
    Menu,
    Login,
    Register
}
