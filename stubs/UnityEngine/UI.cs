// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: not Unity. The widgets keep the values the game's
// scripts set and read (texts, colours, sprites, slider and toggle values); nothing is drawn. Pointer events reach
// the game only through the host's commands, as a tap would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// isOn is a plain field here, so setting it fires no onValueChanged and tells no toggle
        /// group, unlike Unity's property.
        /// </summary>
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    /// <summary>value stays within minValue..maxValue and is whole when wholeNumbers is set.</summary>
    public class Slider : Selectable
    {
        /// <summary>
        /// Changing minValue or maxValue here does not re-clamp value, as Unity's properties do,
        /// and setting value raises no onValueChanged.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float m_value;

        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                m_value = wholeNumbers ? Mathf.Round(v) : v;
            }
        }
    }

    public class Dropdown : Selectable
    {
        public readonly List<string> options = new List<string>();
        int m_value;

        public int value
        {
            get { return m_value; }
            set { m_value = options.Count == 0 ? 0 : System.Math.Max(0, System.Math.Min(value, options.Count - 1)); }
        }

        public void AddOptions(List<string> options) { this.options.AddRange(options); }
        public void ClearOptions() { options.Clear(); m_value = 0; }
    }
}
