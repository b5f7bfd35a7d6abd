/*
 * Steps through a list of illustrated onboarding boards, with previous and next buttons, a row of
 * dot indicators and optional narration audio. Enabling it hides the menu canvas and restarts at
 * the first board. Close shows the menu again and deactivates this object. ChangePage redraws
 * everything from index, and the button states it sets keep Prev and Next from moving past either
 * end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Onboarding : MonoBehaviour
{
    private int index;
    [SerializeField] private List<Board> boards;
    [SerializeField] private Image page;
    [SerializeField] private Button prev, next, narrate, check;
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private Transform dots;
    [SerializeField] private Image dot;
    [SerializeField] private GameObject menuCanvas;

    /// <summary>
    /// In the editor, fills defaults for each narration: its name from the clip, volume 0.25 when
    /// it is zero, and pitch 1 when it is zero.
    /// </summary>
    void OnValidate()
    {
        for (int i = 0; i < boards.Count; i++)
        {
            if (boards[i].narration.name == string.Empty && boards[i].narration.clip != null) boards[i].narration.name = boards[i].narration.clip.name;
            if (boards[i].narration.volume == 0) boards[i].narration.volume = 0.25f;
            if (boards[i].narration.pitch == 0) boards[i].narration.pitch = 1;
        }
    }

    void OnEnable()
    {
        menuCanvas.SetActive(false);
        index = 0;
        // Only adds dots until there is one per board, so enabling the object again does not
        // duplicate them.
        for (int i = dots.childCount; i < boards.Count; i++)
        {
            Instantiate(dot, dots);
        }
        ChangePage();
    }

    public void ChangePage()
    {
        audioManager.StopAll();
        // Dots are matched to boards by their order among the child Images.
        var dotsAux = dots.GetComponentsInChildren<Image>();
        for (int i = 0; i < dotsAux.Length; i++)
        {
            if (i == index) dotsAux[i].color = new Color32(0, 191, 255, 255);
            else dotsAux[i].color = Color.white;
        }
        prev.interactable = index > 0;
        next.interactable = index < boards.Count - 1;
        narrate.interactable = boards[index].narration.clip != null;
        // Only the last board enables the check button.
        check.interactable = index == boards.Count - 1;
        page.sprite = boards[index].illustration;
    }

    public void Prev()
    {
        index--;
        ChangePage();
    }
    public void Next()
    {
        index++;
        ChangePage();
    }
    public void Narrate()
    {
        audioManager.PlayImported(boards[index].narration);
    }
    public void Close()
    {
        menuCanvas.SetActive(true);
        gameObject.SetActive(false);
    }

    [System.Serializable]
    public class Board
    {
        public Sprite illustration;
        public Sound narration;
    }
}
