// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, TextAnchor, RectOffset): widgets
// keep their values and raise their events on a change; the layout passes run on LayoutRebuilder's call.
// There is no pointer: a host or test calls the pointer handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color _color = Color.white;
        public virtual Color color { get => _color; set => _color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string _text = "";
        public virtual string text { get => _text; set => _text = value; }
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture2D texture;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool _isOn;
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float _minValue, _maxValue = 1, _value;
        public float minValue { get => _minValue; set { _minValue = value; Set(_value); } }
        public float maxValue { get => _maxValue; set { _maxValue = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }
        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            if (_value == clamped) return;
            _value = clamped;
            onValueChanged.Invoke(clamped);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable] public class OptionData { public string text; public OptionData() { } public OptionData(string text) { this.text = text; } }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int _value;
        public int value
        {
            get => _value;
            set
            {
                int clamped = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        [SerializeField] string _text = "";
        public string text
        {
            get => _text;
            set { value = value ?? ""; if (_text == value) return; _text = value; onValueChanged.Invoke(value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment;
        internal Vector2 _minSize, _preferredSize;
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>The active children, gathered by the horizontal input pass.</summary>
        protected List<RectTransform> rectChildren { get; } = new List<RectTransform>();

        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            // Children are not checked for a LayoutElement with ignoreLayout, which Unity's layout
            // groups leave out.
            rectChildren.AddRange(Enumerable.Range(0, transform.childCount).Select(transform.GetChild).OfType<RectTransform>().Where(c => c.gameObject.activeInHierarchy));
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            // The flexible total is dropped here; Unity also keeps it for GetFlexibleSize.
            _minSize[axis] = totalMin;
            _preferredSize[axis] = totalPreferred;
        }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only a LayoutGroup on the rect counts here and 0 is given otherwise; Unity also asks
        /// Text, Image, LayoutElement and other layout elements on it.
        /// </summary>
        public static float GetMinSize(RectTransform rect, int axis) => rect.GetComponent<LayoutGroup>()?._minSize[axis] ?? 0;
        public static float GetPreferredSize(RectTransform rect, int axis) => rect.GetComponent<LayoutGroup>()?._preferredSize[axis] ?? 0;
    }

    public static class LayoutRebuilder
    {
        /// <summary>Runs the layout passes of the groups under the rect: inputs bottom-up, placement top-down.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Only LayoutGroups are rebuilt here; Unity's rebuild also drives other layout
            // controllers such as ContentSizeFitter.
            var groups = layoutRoot.GetComponentsInChildren<LayoutGroup>().Where(g => g.enabled).ToList();
            var bottomUp = Enumerable.Reverse(groups).ToList();
            foreach (var g in bottomUp) g.CalculateLayoutInputHorizontal();
            foreach (var g in groups) g.SetLayoutHorizontal();
            foreach (var g in bottomUp) g.CalculateLayoutInputVertical();
            foreach (var g in groups) g.SetLayoutVertical();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>
        /// The event system argument is dropped, whereas Unity's PointerEventData keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
