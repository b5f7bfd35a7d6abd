// Stand-in for Unity's UnityEngine.UI (no Unity here): component state and events only, nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] protected Color m_Color = new Color(1f, 1f, 1f, 1f);
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// Only stored here, and no hit test reads it; in Unity, clicks on pixels with alpha below
        /// this value miss the image.
        /// </summary>
        public float alphaHitTestMinimumThreshold;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Does nothing in this stub; in Unity, Select makes the object the EventSystem's current
        /// selection.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        // Changing a bound re-clamps the value (firing onValueChanged if it moves), as Unity does.
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : MonoBehaviour { }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
