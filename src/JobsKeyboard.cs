/*
 * Runs the profession-spelling round. PlayGame shuffles a copy of the jobs and draws the first
 * one. DrawGame builds one slot per character and blanks about two thirds of the letters. Write
 * fills or erases those blanks in order, and Validate compares the spelled text with the current
 * job. DrawGame must run before any key press, because Write and Validate rely on the bars and
 * activeIndex it sets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobsKeyboard : UniversalGameManager {
    #region Variables
    [HeaderAttribute ("Game")]
    public GameObject content;
    /// <summary>
    /// Only the slots the player must fill, kept left to right. DrawGame drops spaces and revealed
    /// letters from this list.
    /// </summary>
    private List<RectTransform> bars = new List<RectTransform> ();
    public RectTransform Bar;
    public List<Job> jobs = new List<Job> ();
    /// <summary>
    /// Shuffled copy of jobs, where element 0 is always the job on screen. Reaching the fourth
    /// round needs at least four jobs.
    /// </summary>
    private List<Job> jobsAtPlay;
    public Transform answer;
    /// <summary>
    /// Position in bars of the next slot to fill, from 0 up to bars.Count. Equal to Count means
    /// every blank is filled.
    /// </summary>
    private int activeIndex;
    private Color almostGreen = new Color32 (0, 255, 150, 200);
    private Color fadedWhite = new Color32 (255, 255, 255, 200);
    private int score;
    public List<Button> keys = new List<Button> ();
    public TMP_Text counter;
    public Button check;
    public Button clear;
    public Image hintImg;
    public TMP_Text hintTxt;
    #endregion

    private void OnValidate () {
        for (int i = 0; i < jobs.Count; i++) {
            // Uppercased to match Write, which uppercases each typed letter before Validate
            // compares them.
            jobs[i].name = jobs[i].name.ToUpper ();
        }
    }

    public override void PlayGame () {
        base.PlayGame ();
        content.SetActive (true);
        //prepara array auxiliar
        jobsAtPlay = new List<Job> (jobs);
        //shuffle array
        System.Random random = new System.Random ();
        // Ordering by a fresh random key per item shuffles the list.
        jobsAtPlay = jobsAtPlay.OrderBy (item => random.Next ()).ToList ();
        for (int i = 0; i < keys.Count; i++) {
            keys[i].interactable = true;
        }
        check.interactable = false;
        clear.interactable = false;
        DrawGame (jobsAtPlay[0]);
        score = 0;
        counter.text = score.ToString () + "/4";
    }

    private void DrawGame (Job job) {
        bars.Clear ();
        //remove todas as barinhas
        for (int i = answer.childCount - 1; i >= 0; i--) {
            Destroy (answer.GetChild (i).gameObject);
        }
        //calcula scaling
        float scaling = Mathf.Clamp (1 - ((job.name.Length - 10f) / 10f) / 2f, 0.1f, 1f);
        //Cria bars
        for (int i = 0; i < job.name.Length; i++) {
            bars.Add (Instantiate<RectTransform> (Bar, answer));
            bars[i].sizeDelta *= scaling;
            TMP_Text text = bars[i].GetComponentInChildren<TMP_Text> ();
            text.text = job.name[i].ToString ();
            //arumar scaling
            text.fontSize *= scaling;
            text.GetComponent<RectTransform> ().sizeDelta *= scaling;
            text.GetComponent<RectTransform> ().localPosition *= scaling;
        }
        //retira...
        //...espaçamentos
        for (int i = bars.Count - 1; i >= 0; i--) {
            if (job.name[i] == ' ') {
                bars[i].GetComponent<Image> ().color = new Color32 (0, 0, 0, 0);
                bars.RemoveAt (i);
            }
        }
        //...letras ocultadas
        //2/3
        float occultedAmount = Mathf.Ceil (bars.Count / 3f);
        for (int i = 0; i < occultedAmount; i++) {
            bars.RemoveAt (Random.Range (0, bars.Count));
        }

        for (int i = 0; i < bars.Count; i++) {
            bars[i].GetComponentInChildren<TMP_Text> ().text = string.Empty;
        }

        activeIndex = 0;
        bars[activeIndex].GetComponent<Image> ().color = almostGreen;

        hintImg.sprite = job.icon;
        hintTxt.text = job.hint + "\nQuem sou?";
    }

    public void Write (string alpha) {
        // Keeps only the first character, uppercased. A space acts as backspace: it steps back one
        // slot and clears it.
        alpha = alpha[0].ToString ().ToUpper ();
        //write
        if (activeIndex < bars.Count) {
            bars[activeIndex].GetComponent<Image> ().color = fadedWhite;
        }
        if (alpha == " ") {
            activeIndex--;
            bars[activeIndex].GetComponentInChildren<TMP_Text> ().text = string.Empty;
        } else {
            bars[activeIndex].GetComponentInChildren<TMP_Text> ().text = alpha;
            activeIndex++;
        }
        for (int i = 0; i < keys.Count; i++) {
            keys[i].interactable = activeIndex < bars.Count;
        }
        // Check turns on only once every blank is filled, at the same moment the keys turn off.
        check.interactable = activeIndex >= bars.Count;
        clear.interactable = activeIndex > 0;
        if (activeIndex < bars.Count) {
            bars[activeIndex].GetComponent<Image> ().color = almostGreen;
        }
    }

    public void Validate () {
        //pegar o nome...
        List<TMP_Text> answerTexts = answer.GetComponentsInChildren<TMP_Text> ().ToList ();
        string answerName = "";
        for (int i = 0; i < answerTexts.Count; i++) {
            answerName += answerTexts[i].text;
        }

        if (answerName == jobsAtPlay[0].name) {
            //certo
            score++;
            counter.text = score.ToString () + "/4";
            if (score >= 4) {
                WinGame ();
            } else {
                // Dropping the solved job makes the next one jobsAtPlay[0].
                jobsAtPlay.RemoveAt (0);
                DrawGame (jobsAtPlay[0]);
                for (int i = 0; i < keys.Count; i++) {
                    keys[i].interactable = true;
                }
                check.interactable = false;
                clear.interactable = false;
            }
        } else {
            for (int i = 0; i < answerTexts.Count; i++) {
                StartCoroutine (OnWrong (answerTexts[i]));
            }
        }
    }

    public IEnumerator OnWrong (TMP_Text text) {
        float t = 0f;
        Color almostRed = new Color32 (182, 26, 26, 255);
        while (t < 1f) {
            // Each half lasts 0.25 seconds. At 60 frames per second t grows by about 0.067 a
            // frame, so red and back takes about half a second.
            t += Time.deltaTime / 0.25f;
            text.color = Color.Lerp (fadedWhite, almostRed, t);
            yield return null;
        }
        t = 0f;
        while (t < 1f) {
            t += Time.deltaTime / 0.25f;
            text.color = Color.Lerp (almostRed, fadedWhite, t);
            yield return null;
        }
        StopCoroutine (OnWrong (text));
    }

    public override void WinGame () {
        content.SetActive (false);
        base.WinGame ();
    }

    public override void LoseGame () {
        content.SetActive (false);
        base.LoseGame ();
    }

    public override void CloseGame () {
        content.SetActive (false);
        base.CloseGame ();
    }
}
