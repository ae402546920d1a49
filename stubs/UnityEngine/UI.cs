// Stand-in for the Unity engine's UI (UnityEngine.UI): the components keep their values and draw nothing;
// a click, and setting Toggle.isOn, Slider.value, Dropdown.value or InputField.text, raise the same events as Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<Vector3> positions = new List<Vector3>();
        public int currentVertCount { get { return positions.Count; } }
        public void Clear() { positions.Clear(); }
        /// <summary>
        /// Only the position is kept; the colour and uv0 are dropped, where Unity's VertexHelper
        /// stores them for the mesh.
        /// </summary>
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { positions.Add(position); }
        /// <summary>
        /// Indices are ignored, so no triangles are kept, unlike Unity, which stores them for the
        /// mesh.
        /// </summary>
        public void AddTriangle(int idx0, int idx1, int idx2) { }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// The colour is set at once on the graphic and the duration is ignored; Unity tweens the
        /// CanvasRenderer colour over the duration and leaves the color property untouched.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a); }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }

        /// <summary>Rebuilds the mesh at once through OnPopulateMesh, as the canvas would before drawing.</summary>
        public virtual void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            // The filled helper is discarded, so nothing is drawn; Unity marks the graphic and
            // rebuilds it later, before the canvas renders.
            OnPopulateMesh(vh);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>
        /// A plain field with no clamping; Unity's fillAmount setter clamps to the range 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public int fillOrigin;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize = 14;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public enum Transition { ColorTint }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Transition transition = Transition.ColorTint;
        bool selected;

        public Graphic targetGraphic { get { return m_TargetGraphic; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set { if (m_Interactable == value) return; m_Interactable = value; UpdateState(false); }
        }

        public virtual bool IsInteractable()
        {
            foreach (var g in GetComponentsInParent<CanvasGroup>()) if (!g.interactable) return false;
            return m_Interactable;
        }

        protected SelectionState currentSelectionState
        {
            // Only Normal, Selected and Disabled arise here, since no pointer hover or press is
            // tracked; Unity also reports Highlighted and Pressed.
            get { return !IsInteractable() ? SelectionState.Disabled : selected ? SelectionState.Selected : SelectionState.Normal; }
        }

        protected override void OnEnable() { base.OnEnable(); UpdateState(true); }

        void UpdateState(bool instant) { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, instant); }

        /// <summary>Tints the target graphic with the colour of the state, as the ColorTint transition does.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (transition != Transition.ColorTint || m_TargetGraphic == null) return;
            Color c = state == SelectionState.Disabled ? colors.disabledColor : state == SelectionState.Pressed ? colors.pressedColor
                : state == SelectionState.Selected ? colors.selectedColor : state == SelectionState.Highlighted ? colors.highlightedColor : colors.normalColor;
            m_TargetGraphic.CrossFadeColor(c * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
        }

        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnSelect(BaseEventData eventData) { selected = true; UpdateState(false); }
        public virtual void OnDeselect(BaseEventData eventData) { selected = false; UpdateState(false); }

        /// <summary>The next active, interactable selectable below this one in the hierarchy.</summary>
        public Selectable FindSelectableOnDown()
        {
            // Order follows FindObjectsOfType rather than screen position; Unity's automatic
            // navigation picks the nearest selectable below by geometry.
            var all = FindObjectsOfType<Selectable>().Where(s => s.IsInteractable()).ToList();
            int i = all.IndexOf(this);
            return i >= 0 && i + 1 < all.Count ? all[i + 1] : null;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToList()) if (t != toggle) t.isOn = false; }
        public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        public void UnregisterToggle(Toggle t) { toggles.Remove(t); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group?.UnregisterToggle(this); m_Group = value; m_Group?.RegisterToggle(this); if (m_IsOn) m_Group?.NotifyToggleOn(this); }
        }

        // As in Unity, an enabled toggle belongs to its group (a copied prefab's toggles join the copied group).
        protected override void OnEnable() { base.OnEnable(); m_Group?.RegisterToggle(this); }
        protected override void OnDisable() { m_Group?.UnregisterToggle(this); base.OnDisable(); }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && isActiveAndEnabled && !m_Group.toggles.Any(t => t != this && t.isOn)) return;
            m_IsOn = value;
            if (value) m_Group?.NotifyToggleOn(this);
            if (graphic != null) graphic.CrossFadeAlpha(value ? 1f : 0f, 0f, true);
            if (notify) onValueChanged.Invoke(m_IsOn);
        }

        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (wholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } }

        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        void Set(int input, bool notify)
        {
            int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }

        /// <summary>The caption the closed dropdown shows: the text of the chosen option.</summary>
        internal string CaptionText { get { return m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : null; } }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
        /// <summary>
        /// Empty here; in Unity a click opens the option list.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    public class InputField : Selectable, ISubmitHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>A user's typing: the field is selected and its text changes.</summary>
        public void Type(string value)
        {
            Select();
            text = value;
        }
    }


    public class GraphicRaycaster : UIBehaviour { }


    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1;
    }

    /// <summary>
    /// No layout is done here; Unity's layout groups position and size their child RectTransforms.
    /// </summary>
    public class VerticalLayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
    }


}
