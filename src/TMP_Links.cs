/*
 * Finds which TextMeshPro link, if any, lies under the mouse pointer and opens its link ID.
 */
using TMPro;
using UnityEngine;

public class TMP_Links : MonoBehaviour
{
    public void OpenLink(TMP_Text text)
    {
        // A null camera treats the text as drawn on a screen-space overlay canvas, and -1 means no
        // link was hit.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, null);
        if (linkIndex < 0) return;

        var linkInfo = text.textInfo.linkInfo[linkIndex];
        var linkId = linkInfo.GetLinkID();
        Application.OpenURL(linkId);
    }
}
