/*
 * Runs a timed game where trash and other items drift across the screen and the player clicks
 * them. Spawn creates a drifter at a random spawner every half to one second, and Clock counts
 * down real seconds; both pause while zaWarudo is set or the options menu is open. Clicking a
 * trash type whose info hasn't been shown freezes play and shows that info beside the item.
 * Otherwise the item is removed and its Drifter value is added to the score, which wins the game
 * at maxScore.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LixoNoOceano : UniversalGameManager
{
    /* Game managemente code. */

    [Header("Game")]
    public GameObject content;

    public int timer = 240;
    [Header("Timer")]
    public bool zaWarudo;
    public int maxScore = 30;
    public int internalClock;
    public int score;
    public TMP_Text clock;
    public TMP_Text scoreboard;
    private OptionsManager optionsManager;

    public List<DrifterScriptableObject> drifters = new List<DrifterScriptableObject>();
    [Header("Drifters")]
    public DrifterController drifterPrefab;
    public GameObject info;
    public GameObject blur;
    private DrifterController currDrifter;
    private Coroutine spawnRoutine, clockRoutine;

    private List<DrifterScriptableObject> trashInfoRead = new List<DrifterScriptableObject>();

    public List<Transform> spawners = new List<Transform>();

    private void OnEnable(){
        optionsManager = FindObjectOfType<OptionsManager>();
        // Every trash type starts unread each time the object is enabled, so its info is shown
        // once per enable.
        trashInfoRead.Clear();
        for (int i = 0; i < drifters.Count; i++){
            if (drifters[i].Drifter == Drifter.Trash){
                trashInfoRead.Add(drifters[i]);
            }
        }
    }

    #region Game
    public override void PlayGame(){
        base.PlayGame();
        content.SetActive(true);
        internalClock = timer;
        clock.text = (internalClock / 60) + ":" + (internalClock % 60).ToString("d2");
        score = 0;
        scoreboard.text = score.ToString();
        // Drifters left over from an earlier round are removed before spawning restarts.
        DrifterController[] auxList = FindObjectsOfType<DrifterController>();
        for (int i = auxList.Length - 1; i >= 0; i--){
            Destroy(auxList[i].gameObject);
        }
        spawnRoutine = StartCoroutine(Spawn());
        clockRoutine = StartCoroutine(Clock());
    }

    IEnumerator Spawn(){
        while (internalClock >= 0){
            if (zaWarudo || optionsManager.state != Options.Closed){
                yield return null;
            }
            else{
                yield return new WaitForSecondsRealtime(Random.Range(0.5f, 1.0f));
                DrifterController drifter = Instantiate(drifterPrefab);
                int side = Random.Range(0, 2);
                drifter.transform.SetParent(spawners[side], false);
                drifter.transform.localPosition = new Vector3(0.0f, Random.Range(-150, 151), 0.0f);
                // Side 1 is turned 180 degrees around Y, which flips the item's right vector so it
                // drifts the other way.
                drifter.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180 * side, 0.0f));
                drifter.mainGame = this;
                drifter.data = drifters[Random.Range(0, drifters.Count)];
                drifter.options = optionsManager;
            }
        }
    }

    /// <summary>
    /// Marks the frozen item's info as read, then re-enters Answer so the item is now scored and
    /// play resumes.
    /// </summary>
    public void Answer() {
        trashInfoRead.Remove(currDrifter.data);
        Answer(currDrifter);
    }
  
    public void Answer(DrifterController drifter){
        if (trashInfoRead.Contains(drifter.data)){
            zaWarudo = true;
            currDrifter = drifter;
            info.SetActive(true);
            info.GetComponentInChildren<TMP_Text>().text = drifter.data.Info;
            info.transform.position = drifter.transform.position;
            // Shifts the panel 128 units along x. The sign flips when the item is beyond ±500, and
            // flips again for the second spawner; e.g. an item under spawner 0 at local x 600
            // gives 1 × -1, a shift of -128.
            info.transform.localPosition += (((drifter.transform.localPosition.x != Mathf.Clamp(drifter.transform.localPosition.x, -500.0f, 500.0f)) ? 1 : -1) * ((drifter.transform.parent == spawners[1]) ? 1 : -1)) * new Vector3(128.0f, 0.0f, 0.0f);
            blur.SetActive(true);
            blur.transform.GetChild(0).transform.position = drifter.transform.position;
            blur.transform.GetChild(1).transform.position = info.transform.position;
        }
        else{
            zaWarudo = false;
            info.SetActive(false);
            blur.SetActive(false);
            Destroy(drifter.gameObject);
            // Trash adds 1 and other interactions subtract 2, clamped to the range 0 to maxScore.
            score += (int)drifter.data.Drifter;
            score = Mathf.Clamp(score, 0, maxScore);
            scoreboard.text = score.ToString();
            if (score >= maxScore){
                StopCoroutine(spawnRoutine);
                StopCoroutine(clockRoutine);
                WinGame();
            }
        }        
    }

    IEnumerator Clock(){
        while (internalClock > 0){
            // Besides the options menu, the clock also waits while info is shown or the content is
            // hidden.
            if (zaWarudo || optionsManager.state != Options.Closed || !content.activeInHierarchy){
                yield return null;
            }
            else{
                yield return new WaitForSecondsRealtime(1.0f);
                internalClock--;
                clock.text = (internalClock / 60) + ":" + (internalClock % 60).ToString("d2");
            }
        }
        // At zero the player loses and spawning stops.
        LoseGame();
        StopCoroutine(spawnRoutine);
        StopCoroutine(Clock());
    }
    #endregion

    #region Management
    public override void WinGame(){
        content.SetActive(false);
        base.WinGame();
    }

    public override void LoseGame(){
        content.SetActive(false);
        base.LoseGame();
    }

    public override void CloseGame(){
        content.SetActive(false);
        base.CloseGame();
    }
    #endregion
}
public enum Drifter{
    Trash = 1,
    Interaction = -2
}
