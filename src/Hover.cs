/*
 * Shows a single tooltip that follows the pointer and displays the "Hover" object variable of the
 * UI element under it. At Awake it gathers every Variables component, including inactive ones,
 * that defines "Hover", and fills an empty value with the object's name. It then gives each of
 * those objects EventTrigger entries that show this object and set its label on enter, and hide it
 * on exit or click. Update places the tooltip next to the mouse each frame while it is active.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Unity.VisualScripting;
using UnityEngine.UI;

public class Hover : MonoBehaviour
{
    private Vector3 move;
    private RectTransform rect;
    private TMP_Text label;
    private HorizontalLayoutGroup layout;
    public List<Variables> hoverables;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        label = GetComponentInChildren<TMP_Text>();
        layout = GetComponent<HorizontalLayoutGroup>();
        FindHoverables();
        // Deactivated after setup so the tooltip stays hidden, and Update stops running, until a
        // PointerEnter handler reactivates it.
        gameObject.SetActive(false);
        label.text = string.Empty;
    }

    private void FindHoverables()
    {
        hoverables = FindObjectsOfType<Variables>(true).ToList();
        // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = hoverables.Count - 1; i >= 0; i--)
        {
            if (!hoverables[i].Object().IsDefined("Hover")) hoverables.RemoveAt(i);
            else if(hoverables[i].Object().Get("Hover").ToString().Trim() == string.Empty) hoverables[i].Object().Set("Hover", hoverables[i].name.Trim());
        }
        for (int i = 0; i < hoverables.Count; i++)
        {
            AssignTrigger(hoverables[i].gameObject);
        }
    }

    /// <summary>
    /// Entries are appended in the order enter, exit, click, so on an EventTrigger with no earlier
    /// entries the click entry sits at index 2, which Library relies on when it removes that entry.
    /// Calling this twice on one object adds a second set of entries.
    /// </summary>
    public void AssignTrigger(GameObject item)//Adiciona evento de hover a todos os elementos encontrados.
    {
        var hoverTrigger = item.GetComponent<EventTrigger>();

        if (!hoverTrigger)
        {
            hoverTrigger = item.AddComponent<EventTrigger>();
        }

        var enter = new EventTrigger.Entry();
        enter.eventID = EventTriggerType.PointerEnter;
        enter.callback.AddListener((eventData) => {
            gameObject.SetActive(true);
            // The text is read from the object's "Hover" variable when the pointer enters, not
            // when the trigger is assigned, so later Set calls are picked up.
            label.text = hoverTrigger.Object().Get("Hover").ToString().Trim();
        });
        hoverTrigger.triggers.Add(enter);

        var exit = new EventTrigger.Entry();
        exit.eventID = EventTriggerType.PointerExit;
        exit.callback.AddListener((eventData) => {
            gameObject.SetActive(false);
            label.text = string.Empty;
        }); //destroi(desativa) o tooltip ao sair o ponteiro do botão
        hoverTrigger.triggers.Add(exit);

        var click = new EventTrigger.Entry();
        click.eventID = EventTriggerType.PointerClick;
        click.callback.AddListener((eventData) => {
            gameObject.SetActive(false);
            label.text = string.Empty;
        });
        hoverTrigger.triggers.Add(click);
    }

    void Update()
    {
        move = Input.mousePosition;

        //Para centralizar e evitar que a label saia da tela
        move.x += rect.sizeDelta.x / 2 ;
        move.x -= label.text.Length;
        // Example: mouse x 100, tooltip width 200 and a 10-character label give 100 + 100 - 10 =
        // 190, which is then clamped between 0 and Screen.width - 90.
        move.x = Mathf.Clamp(move.x, 0, Screen.width - rect.sizeDelta.x / 2 + label.text.Length);
        move.y -= rect.sizeDelta.y + layout.padding.top + layout.padding.bottom + 2;
        // Example: height 40, paddings 5 and 5, mouse y 30: 30 - 52 = -22 is below 26, so the
        // tooltip flips above the cursor to y 56.
        if (move.y < rect.sizeDelta.y / 2 + layout.padding.bottom + 1) move.y = Input.mousePosition.y + rect.sizeDelta.y / 2 + layout.padding.bottom + 1;

        transform.position = move;
    }
}
