/*
 * Runs a timed round where the player picks items from a row of image slots, each showing a random
 * seafood or meat sprite. PlayGame resets the score and clock, fills the slots and starts the
 * Clock coroutine. Each Answer adds the picked slot's SeaMeat value to the score, then either wins
 * at maxScore or refills the slots. Clock counts down in real seconds only while the options menu
 * is closed and the game is shown, and calls LoseGame at zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class Compras : UniversalGameManager
{
    /* Game managemente code. */
    [Header("Game")]
    public GameObject content;

    [Header("Timer")]
    public int timer = 240;
    public int maxScore = 30;
    public int internalClock;
    public int score;
    public TMP_Text clock;
    public TMP_Text scoreboard;
    private OptionsManager optionsManager;
    private Coroutine clockRoutine;

    public List<Sprite> seafoods = new List<Sprite>();
    public List<Sprite> meats = new List<Sprite>();
    public List<Image> slots = new List<Image>();
    
    private void OnEnable(){
        optionsManager = FindObjectOfType<OptionsManager>();
    }

    #region Game
    public override void PlayGame(){
        base.PlayGame();
        content.SetActive(true);
        internalClock = timer;
        // Shows minutes and zero-padded seconds, e.g. 240 gives "4:00" and 125 gives "2:05".
        clock.text = (internalClock / 60) + ":" + (internalClock % 60).ToString("d2");
        score = 0;
        scoreboard.text = score.ToString();
        AssignValues();
        clockRoutine = StartCoroutine(Clock());
    }

    private void AssignValues(){
        List<SeaMeat> vs = new List<SeaMeat>();
        // Integer division sets the pair count: five slots give two seafood and two meat entries,
        // and the fifth slot gets a random kind below.
        for (int i = 0; i < Mathf.Floor(slots.Count / 2); i++){
            vs.Add(SeaMeat.seafood);
            vs.Add(SeaMeat.meat);
        }
        if (vs.Count < slots.Count){
            vs.Add((Random.Range(0, 2) == 0) ? SeaMeat.seafood : SeaMeat.meat);
        }
        var rnd = new System.Random();
        vs = vs.OrderBy(item => rnd.Next()).ToList();
        // The copies act as pools, so sprites don't repeat within a round until a pool runs out;
        // the pool is then refilled from the full list.
        List<Sprite> tempSeafoods = new List<Sprite>(seafoods);
        List<Sprite> tempMeats = new List<Sprite>(meats);
        for (int i = 0; i < slots.Count; i++){
            Variables.Object(slots[i]).Set("seameat", vs[i]);
            if (vs[i] == SeaMeat.seafood){
                int randSea = Random.Range(0, tempSeafoods.Count);
                slots[i].sprite = tempSeafoods[randSea];
                tempSeafoods.RemoveAt(randSea);
            }
            else {
                int randMeat = Random.Range(0, tempMeats.Count);
                slots[i].sprite = tempMeats[randMeat];
                tempMeats.RemoveAt(randMeat);
            }
            if (tempSeafoods.Count == 0){
                tempSeafoods = new List<Sprite>(seafoods);
            }
            if (tempMeats.Count == 0){
                tempMeats = new List<Sprite>(meats);
            }
        }
    }

    public void Answer(int index){
        // The stored enum value is the score change: seafood adds 1 and meat subtracts 2, and the
        // clamp keeps the score between 0 and maxScore.
        score += (int)(SeaMeat)Variables.Object(slots[index]).Get("seameat");
        score = Mathf.Clamp(score, 0, maxScore);
        scoreboard.text = score.ToString();
        if (score >= maxScore){
            StopCoroutine(clockRoutine);
            WinGame();
        }
        else{
            AssignValues();
        }        
    }

    IEnumerator Clock(){
        while (internalClock > 0){
            // Yielding a single frame instead of waiting keeps the clock frozen while the game is
            // paused or hidden.
            if (optionsManager.state != Options.Closed || !content.activeInHierarchy){
                yield return null;
            }
            else{
                yield return new WaitForSecondsRealtime(1.0f);
                internalClock--;
                clock.text = (internalClock / 60) + ":" + (internalClock % 60).ToString("d2");
            }
        }
        LoseGame();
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
public enum SeaMeat{
    seafood = 1,
    meat = -2,
}
