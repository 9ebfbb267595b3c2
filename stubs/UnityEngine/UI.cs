// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (components that keep their state; Button, Toggle and Slider fire their events).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal class Persistent { public Object target; public string method; public string arg; }
        internal List<Persistent> persistent = new List<Persistent>();
        internal void AddPersistent(Object target, string method, string arg) { persistent.Add(new Persistent { target = target, method = method, arg = arg }); }
        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)Activator.CreateInstance(GetType());
            c.persistent = persistent.Select(p => new Persistent { target = remap(p.target), method = p.method, arg = p.arg }).ToList();
            return c;
        }
        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                var ms = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == p.method).ToList();
                var m = p.arg != null ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : ms.FirstOrDefault(x => x.GetParameters().Length == dynamicArgs.Length) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) { Debug.LogError("no method " + p.method + " on " + p.target); continue; }
                var ps = m.GetParameters();
                object[] args = p.arg != null ? new[] { Convert.ChangeType(p.arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) } : ps.Length == 0 ? new object[0] : dynamicArgs;
                Engine.Call(p.target, m, args);
            }
        }
        public void RemoveAllListeners() { ClearRuntime(); }
        protected abstract void ClearRuntime();
        protected internal static void Run(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction a) { calls.Add(a); }
        public void RemoveListener(UnityAction a) { calls.Remove(a); }
        protected override void ClearRuntime() { calls.Clear(); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToList()) Run(() => c());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) { calls.Add(a); }
        public void RemoveListener(UnityAction<T0> a) { calls.Remove(a); }
        protected override void ClearRuntime() { calls.Clear(); }
        public void Invoke(T0 v)
        {
            InvokePersistent(new object[] { v });
            foreach (var c in calls.ToList()) Run(() => c(v));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta, pressPosition;
        public GameObject pointerPress, pointerDrag, pointerEnter;
        public bool dragging;
        public PointerEventData(EventSystem es) { }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }
    public class EventSystem : UIBehaviour { public static EventSystem current; }
    public class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>
        /// Empty here; Unity's SetNativeSize resizes the RectTransform to the native pixel size of
        /// its content.
        /// </summary>
        public void SetNativeSize() { }
    }
    public class MaskableGraphic : Graphic { public bool maskable = true; }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        Sprite overrideSpriteValue;
        public Sprite overrideSprite { get { return overrideSpriteValue ?? sprite; } set { overrideSpriteValue = value; } }
        public Type type;
        /// <summary>
        /// Null when sprite is null in this stub; Unity's Image falls back to the material's
        /// texture or a white texture, and reads overrideSprite rather than sprite.
        /// </summary>
        public Texture mainTexture => sprite?.texture;
    }
    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Any click counts here, since this event data carries no button; Unity's Button ignores
        /// clicks that are not from the left mouse button.
        /// </summary>
        public void OnPointerClick(PointerEventData e) { if (isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }
    }
    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Switching off a grouped toggle when none is on and the group lacks
                // allowSwitchOff is refused by Unity, which keeps it on; this setter turns it off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (var t in FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group && t.isOn)) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData e)
        {
            if (!isActiveAndEnabled || !IsInteractable()) return;
            if (isOn && group != null && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue here leaves value as it is, while Unity's setters clamp
        /// the current value again.
        /// </summary>
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public float value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        public Graphic placeholder;
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Every assignment fires onValueChanged here, even with unchanged text; Unity's InputField
        /// returns early when the text is the same.
        /// </summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; onValueChanged.Invoke(m_Text); } }
    }
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized;
        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { normalizedPosition = new Vector2(value, m_Normalized.y); } }
        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == m_Normalized) return;
                m_Normalized = v;
                if (content != null && viewport != null)
                {
                    var free = content.sizeDelta - viewport.sizeDelta;
                    content.anchoredPosition = new Vector2(-free.x * v.x, -free.y * v.y);
                }
                onValueChanged.Invoke(v);
            }
        }
    }
    public class GraphicRaycaster : BaseRaycaster { }
    /// <summary>
    /// Unity's default reference resolution is 800 by 600, not this value.
    /// </summary>
    public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution = new Vector2(720, 1280); }
    /// <summary>
    /// These layout and mask classes hold fields only and arrange or clip nothing, unlike Unity's.
    /// </summary>
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100); public Vector2 spacing; public int constraintCount; }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    /// <summary>
    /// Unity's default effect colour is black at half alpha, not opaque black.
    /// </summary>
    public class Shadow : UIBehaviour { public Color effectColor = Color.black; }
    public class Outline : Shadow { }
}
