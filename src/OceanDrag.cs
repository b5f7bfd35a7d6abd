/*
 * Runs a drag game where the five sea zone labels must be placed on their matching spaces.
 * PlayGame shuffles the Zones values, gives one to each ZoneMover under this object, and sets its
 * label from the zones list. Validate runs once the label tray is empty and compares each space's
 * "zone" variable with the mover inside it. It flashes and resets each wrong mover, and wins only
 * when all match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class OceanDrag : UniversalGameManager
{
    [Header("Game")]
    public GameObject content;
    public Transform words;
    public Transform spaces;
    public Camera cam;
    public enum Zones{
        zonaEntremares,      
        zonaPoucoProfunda,  
        fundoDoMar,          
        zonaVulcanica,          
        marAberto      
    }
    /// <summary>
    /// Display names are in Zones order and indexed by the enum value, so the two must stay
    /// aligned.
    /// </summary>
    private readonly List<string> zones = new List<string> { "Zonas Entremarés", "Zonas Pouco Profundas", "Fundo do Mar", "Zonas Vulcânicas", "Mar Aberto" };
    public Color ogColor;

    #region Game
    public override void PlayGame(){
        base.PlayGame();
        content.SetActive(true);
        List<Zones> word_list = new List<Zones>{ Zones.zonaEntremares, Zones.zonaPoucoProfunda, Zones.fundoDoMar, Zones.zonaVulcanica, Zones.marAberto };
        var rnd = new System.Random();
        List<Zones> randomWordList = word_list.OrderBy(item => rnd.Next()).ToList();
        List<ZoneMover> ws = GetComponentsInChildren<ZoneMover>().ToList();
        // Expects at most five ZoneMover children, one per zone.
        for (int i = 0; i < ws.Count; i++){
            ws[i].zone = randomWordList[i];
            ws[i].GetComponentInChildren<TMP_Text>().text = zones[(int)randomWordList[i]];
            ws[i].Reset();
        }
    }

    public void Validate(){
        if (words.childCount > 0){
            Debug.Log("Incompleto");
            return;
        }
        bool full = true;
        for (int i = 0; i < spaces.childCount; i++){
            Zones spaceZone = (Zones)Variables.Object(spaces.GetChild(i)).Get("zone");
            ZoneMover mover = spaces.GetChild(i).GetComponentInChildren<ZoneMover>();
            if (mover.zone != spaceZone){
                full = false;
                StartCoroutine(OnWrong(mover.GetComponentInChildren<TMP_Text>()));
            }
        }
        if (full){
            WinGame();
        }
    }

    public IEnumerator OnWrong(TMP_Text value){
        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / 0.25f;
            // Clamping t makes the last frame land exactly on red, and later exactly on ogColor.
            // Each half takes about 0.25 s, around 15 frames at 60 fps.
            if (t > 1.0f)
            {
                t = 1.0f;
            }
            value.color = Color.Lerp(ogColor, Color.red, t);
            yield return null;
        }
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / 0.25f;
            if (t > 1.0f)
            {
                t = 1.0f;
            }
            value.color = Color.Lerp(Color.red, ogColor, t);
            yield return null;
        }
        // The label's parent mover is sent back to its starting parent and position.
        value.GetComponentInParent<ZoneMover>().Reset();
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
