/*
 * Lets a zoomed page be dragged, but only while the BookManager reports zooming.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ZoomDrag : MonoBehaviour, IDragHandler
{
    private BookManager manager;
    private RectTransform rect;
    public Canvas canvas;

    void Start()
    {
        manager = FindObjectOfType<BookManager>();
        rect = GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (manager.zooming)
        {
            // Dividing by scaleFactor turns screen pixels into canvas units, so a 10-pixel drag at
            // scale 2 moves 5 units. The clamp keeps the offset within half the rect's own size on
            // each axis.
            rect.anchoredPosition += eventData.delta / canvas.scaleFactor;
            rect.anchoredPosition = new Vector3(
                Mathf.Clamp(rect.anchoredPosition.x, -rect.sizeDelta.x / 2, rect.sizeDelta.x / 2),
                Mathf.Clamp(rect.anchoredPosition.y, -rect.sizeDelta.y / 2, rect.sizeDelta.y / 2));
        }
    }
}
