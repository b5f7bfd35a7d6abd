/*
 * Runs a matching game where eight shuffled activity words must be dropped onto picture slots.
 * PlayGame gives each ActivityMover under this object a random activity and label. It then fills
 * the slots with icons drawn from all twelve activities, so some slots are distractors. Validate
 * waits until the word tray is empty, then flashes and resets every tile sitting on a slot with a
 * different activity. It wins only if no tile mismatched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class Atividades : UniversalGameManager
{
    [Header("Game")]
    public GameObject content;
    public Transform words;
    public Transform spaces;
    public Camera cam;

    private void Start(){
        PlayGame();
    }

    #region Game
    public override void PlayGame(){
        base.PlayGame();
        content.SetActive(true);
        List<Activities> words_list = new List<Activities>();
        // The first eight enum values are the draggable words, and ws.Count must not exceed eight
        // because words_list holds eight entries at this point.
        for (int i = 0; i < 8; i++){
            words_list.Add((Activities)i);
        }
        var rnd = new System.Random();
        words_list = words_list.OrderBy(item => rnd.Next()).ToList();
        List<ActivityMover> ws = GetComponentsInChildren<ActivityMover>().ToList();
        for (int i = 0; i < ws.Count; i++){
            ws[i].cam = cam;
            ws[i].activity = words_list[i];
            // Underscores become spaces, e.g. Apanhar_Conchas shows as "Apanhar Conchas".
            ws[i].GetComponentInChildren<TMP_Text>().text = words_list[i].ToString().Replace('_', ' ');
            ws[i].Reset();
        }

        for (int i = 0; i < 4; i++){
            // Adds the values 8 to 11, which no tile carries, then reshuffles all twelve for the
            // slots; spaces may have at most twelve children.
            words_list.Add((Activities)(i + 8));
        }
        words_list = words_list.OrderBy(item => rnd.Next()).ToList();
        for (int i = 0; i < spaces.childCount; i++){
            Variables.Object(spaces.GetChild(i).GetComponentInChildren<Variables>()).Set("activity", words_list[i]);
            // The slot shows a TextMeshPro sprite tag indexed by the enum value, e.g.
            // Fazer_Castelos becomes "<sprite=9>".
            spaces.GetChild(i).GetComponentInChildren<TMP_Text>().text = "<sprite=" + (int)words_list[i] + ">";
        }
    }

    public void Validate(){
        if (words.childCount > 0){
            Debug.Log("Incompleto");
            return;
        }
        bool full = true;
        for (int i = 0; i < spaces.childCount; i++){
            Transform childTransform = spaces.GetChild(i).GetComponentInChildren<Variables>().transform;
            // Empty slots are skipped, so distractor slots left blank never fail the check.
            if (childTransform.childCount > 0){
                Activities spaceActivity = (Activities)Variables.Object(childTransform).Get("activity");
                ActivityMover mover = spaces.GetChild(i).GetComponentInChildren<ActivityMover>();
                if (mover.activity != spaceActivity){
                    full = false;
                    StartCoroutine(OnWrong(mover));
                }
            }            
        }
        if (full){
            WinGame();
        }
    }

    public IEnumerator OnWrong(ActivityMover mover){
        Image image = mover.GetComponent<Image>();
        // Each of the two lerps lasts about 0.25 s, because t grows by deltaTime / 0.25 each
        // frame; afterwards the tile is sent back to its start.
        Color32 ColorAlmostBlue = new Color32(0, 137, 208, 255);
        Color32 ColorAlmostRed = new Color32(182, 26, 26, 255);
        float t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / 0.25f;
            image.color = Color.Lerp(ColorAlmostBlue, ColorAlmostRed, t);
            yield return null;
        }
        t = 0.0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime / 0.25f;
            image.color = Color.Lerp(ColorAlmostRed, ColorAlmostBlue, t);
            yield return null;
        }
        mover.Reset();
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
public enum Activities{
    Pescar,
    Nadar,
    Surfar,
    Mergulhar,
    Velejar,
    Remar,
    Apanhar_Conchas,
    Observar_Golfinhos,
    Andar_de_Barco,
    Fazer_Castelos,
    Passear_na_Praia,
    Jogar_na_Areia
}
