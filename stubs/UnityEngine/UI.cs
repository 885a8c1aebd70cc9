// Stand-in for the Unity engine (UnityEngine.UI, .EventSystems, .Events): UI components that hold their values and
// raise their events, the event system's selection, and events with listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners (AddListener) and persistent ones (a method on an object, as a scene wires them;
    /// an instantiated copy calls the copy's object).</summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();
        protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>A call the scene wires: the method on the target, with the event's arguments or with the ones given here.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args.Length > 0 ? args : null));

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>();
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var m) ? m : p.target, p.method, p.args)).ToList();
            return copy;
        }

        protected void Call(object[] eventArgs)
        {
            foreach (var (target, method, given) in persistent.ToList())
            {
                if (Object.IsNull(target)) continue;
                var args = given ?? eventArgs;
                var m = StandIn.Engine.FindMethod(target.GetType(), method, args.Length)
                        ?? throw new InvalidOperationException("Sequence contains no matching element");
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
                catch (Exception e) { StandIn.Engine.LogException(e); }
            }
            foreach (var l in listeners.ToList())
            {
                try { l.DynamicInvoke(eventArgs); }
                catch (Exception e) { StandIn.Engine.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => Call(Array.Empty<object>());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) => Call(new object[] { arg0 });
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void Invoke(T0 arg0, T1 arg1) => Call(new object[] { arg0, arg1 });
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Remembers the selected object (the host selects a button before it presses it).</summary>
    public class EventSystem : Behaviour
    {
        static EventSystem instance;
        GameObject selected;
        public static EventSystem current
        {
            get
            {
                // When there is no EventSystem one is made on first use; Unity's
                // EventSystem.current is null then.
                if (IsNull(instance)) instance = StandIn.Engine.BuildAsset(() => new GameObject("EventSystem")).AddComponent<EventSystem>();
                return instance;
            }
        }
        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject g) => selected = g;
        /// <summary>Taps reach the world, not the UI, so the pointer is never over a UI object.</summary>
        public bool IsPointerOverGameObject() => false;
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
    }

    public class Selectable : UIBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>A press: what the host's click does.</summary>
        public void Press()
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;
        public bool isOn
        {
            get => on;
            set
            {
                // allowSwitchOff is never read: the last toggle on in a group can be set off here,
                // while Unity keeps it on when the group doesn't allow switching off.
                if (on == value) return;
                on = value;
                if (on && group != null) foreach (var t in group.Members().Where(t => t != this)) t.isOn = false;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal IEnumerable<Toggle> Members() => Object.FindObjectsOfType<Toggle>().Where(t => t.group == this);
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public TouchScreenKeyboardType keyboardType;
        public Text textComponent;
        public Text placeholder;
        string value = "";
        public string text
        {
            get => value;
            set
            {
                var v = value ?? "";
                if (this.value == v) return;
                this.value = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        Vector2 normalized = new Vector2(0, 1);
        /// <summary>
        /// Each set raises onValueChanged at once, even with an unchanged value, and moves no
        /// content; Unity moves the content instead and raises the event on a later frame once the
        /// position has changed.
        /// </summary>
        public Vector2 normalizedPosition { get => normalized; set { normalized = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get => normalized.y; set => normalizedPosition = new Vector2(normalized.x, value); }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    /// <summary>A mesh's vertices, which mesh effects read and recolour.</summary>
    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();
        public int currentVertCount => vertices.Count;
        public void AddVert(UIVertex v) => vertices.Add(v);
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = vertices[i];
        public void SetUIVertex(UIVertex vertex, int i) => vertices[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
