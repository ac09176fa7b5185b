// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events and CanvasGroup): the controls keep
// their values, and setting InputField.text, Dropdown.value or Toggle.isOn to a new value fires
// onValueChanged. Events hold runtime listeners and the persistent listeners a scene stores;
// Instantiate points persistent listeners whose target is inside the clone at the clone's copy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> persistent = new List<Delegate>();
        protected readonly List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }

        protected void Fire(params object[] args)
        {
            foreach (Delegate call in persistent.Concat(runtime).ToList())
            {
                if (call.Target is Object target && !target) continue;
                call.DynamicInvoke(args);
            }
        }

        internal UnityEventBase Clone(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate call in persistent)
            {
                Object target = call.Target as Object;
                copy.persistent.Add(target == null ? call : Delegate.CreateDelegate(call.GetType(), remap(target), call.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        /// <summary>A listener stored in the scene, as the editor's inspector does.</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }
        public void Invoke() { Fire(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public void Invoke(T0 arg0) { Fire(arg0); }
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic { }

    /// <summary>Clips its children to its rect; the screen stand-in shows nothing of a collapsed one.</summary>
    public class RectMask2D : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        public ContentType contentType;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                // Unlike Unity, the value is not filtered by contentType or a character limit;
                // only null is turned into empty before the change check.
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Math.Max(0, Math.Min(value, options.Count - 1));
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<OptionData> newOptions) { options.AddRange(newOptions); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// Holds cellSize and spacing only and places no children, unlike Unity's GridLayoutGroup,
    /// which sizes and positions them.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}
