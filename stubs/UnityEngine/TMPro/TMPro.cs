// Stand-in for TextMeshPro (no Unity here): text state, <link> parsing, and link picking on a one-line layout.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int linkTextfirstCharacterIndex, linkTextLength;
        internal string id, linkText;
        public string GetLinkID() => id;
        public string GetLinkText() => linkText;
    }

    public class TMP_TextInfo
    {
        public int characterCount, linkCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";
        public float fontSize = 36f;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }

        // Rebuilt from text on each read. Rich-text tags are stripped (a <sprite> tag is one character);
        // character indices count the characters left, spaces included.
        public TMP_TextInfo textInfo
        {
            get
            {
                var info = new TMP_TextInfo();
                var links = new List<TMP_LinkInfo>();
                var shown = new StringBuilder();
                int open = -1; string id = null;
                string s = m_text ?? "";
                for (int i = 0; i < s.Length; i++)
                {
                    int end = s[i] == '<' ? s.IndexOf('>', i) : -1;
                    if (end > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#'))
                    {
                        string tag = s.Substring(i + 1, end - i - 1);
                        if (tag.StartsWith("link", StringComparison.OrdinalIgnoreCase))
                        { open = shown.Length; id = tag.Contains('=') ? tag.Substring(tag.IndexOf('=') + 1).Trim('"', '\'') : ""; }
                        else if (tag.Equals("/link", StringComparison.OrdinalIgnoreCase) && open >= 0)
                        {
                            links.Add(new TMP_LinkInfo { textComponent = this, id = id, linkTextfirstCharacterIndex = open,
                                linkTextLength = shown.Length - open, linkText = shown.ToString(open, shown.Length - open) });
                            open = -1;
                        }
                        else if (tag.StartsWith("sprite", StringComparison.OrdinalIgnoreCase)) shown.Append('\uFFFC');
                        i = end;
                    }
                    else shown.Append(s[i]);
                }
                info.characterCount = shown.Length;
                info.linkCount = links.Count;
                info.linkInfo = links.ToArray();
                return info;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        // The text is laid out on one line across its RectTransform (sizeDelta scaled by lossyScale, centred on
        // transform.position), every character the same width. A null camera means screen point = world point.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var rt = text.GetComponent<RectTransform>();
            var info = text.textInfo;
            if (rt == null || info.characterCount == 0) return -1;
            if (camera != null) position = camera.ScreenPointToRay(position).origin;
            Vector3 c = rt.position, scale = rt.lossyScale;
            float w = rt.sizeDelta.x * scale.x, h = rt.sizeDelta.y * scale.y;
            float x = position.x - (c.x - w / 2f);
            if (w <= 0f || x < 0f || x > w || Mathf.Abs(position.y - c.y) > h / 2f) return -1;
            int ch = Math.Min((int)(x / w * info.characterCount), info.characterCount - 1);
            for (int i = 0; i < info.linkInfo.Length; i++)
            {
                var l = info.linkInfo[i];
                if (ch >= l.linkTextfirstCharacterIndex && ch < l.linkTextfirstCharacterIndex + l.linkTextLength) return i;
            }
            return -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        public class SelectionEvent : UnityEvent<string> { }
        public SelectionEvent onSelect = new SelectionEvent();
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>
        /// All fields share one static focus, and only another field's Select moves it; in Unity,
        /// selecting any other object takes the focus away from the field.
        /// </summary>
        static TMP_InputField focused;
        public bool isFocused => focused == this;
        // Takes the focus from any other field and reports its text to onSelect.
        public override void Select() { focused = this; onSelect.Invoke(text); }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        public TMP_Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;

        // Clamped to the options; a change refreshes the caption and fires onValueChanged.
        public int value
        {
            get => m_Value;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(options.Count - 1, 0));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text : "";
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> texts)
        {
            foreach (var t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }
    }
}
