// Stand-in for the Unity engine (UnityEngine.UI): selectable control holders (Button, Toggle, Slider, Scrollbar,
// Dropdown, InputField) and ScrollRect. Setting a value fires onValueChanged only when it changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : UIBehaviour {
    [SerializeField] bool m_Interactable = true;

    public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

    /// <summary>
    /// Returns only the flag; Unity's Selectable also returns false when an enclosing CanvasGroup
    /// blocks interaction.
    /// </summary>
    public virtual bool IsInteractable() => m_Interactable;
}

public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
    [Serializable]
    public class ButtonClickedEvent : UnityEvent { }

    [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

    public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

    /// <summary>
    /// Any pointer button presses here; Unity's Button and Toggle react to the left button only.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
    public virtual void OnSubmit(BaseEventData eventData) { Press(); }

    void Press() {
        if (IsActive() && IsInteractable()) m_OnClick.Invoke();
    }
}

public class Toggle : Selectable, IPointerClickHandler {
    [Serializable]
    public class ToggleEvent : UnityEvent<bool> { }

    [SerializeField] bool m_IsOn;
    public ToggleEvent onValueChanged = new ToggleEvent();

    public bool isOn {
        get { return m_IsOn; }
        set {
            if (m_IsOn == value) return;
            m_IsOn = value;
            onValueChanged.Invoke(value);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
        if (IsActive() && IsInteractable()) isOn = !isOn;
    }
}

public class Slider : Selectable {
    [Serializable]
    public class SliderEvent : UnityEvent<float> { }

    [SerializeField] float m_MinValue;
    [SerializeField] float m_MaxValue = 1f;
    [SerializeField] float m_Value;
    [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

    public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
    public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
    public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

    public virtual float value {
        get { return m_Value; }
        set {
            float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}

public class Scrollbar : Selectable {
    [Serializable]
    public class ScrollEvent : UnityEvent<float> { }

    [SerializeField] float m_Value;
    [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

    public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

    public float value {
        get { return m_Value; }
        set {
            float v = Mathf.Clamp01(value);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}

public class Dropdown : Selectable {
    [Serializable]
    public class DropdownEvent : UnityEvent<int> { }

    [SerializeField] int m_Value;
    [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

    public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

    public int value {
        get { return m_Value; }
        set {
            // Any int is stored; Unity's Dropdown clamps the value to its option indices.
            if (m_Value == value) return;
            m_Value = value;
            m_OnValueChanged.Invoke(value);
        }
    }
}

public class InputField : Selectable {
    [Serializable]
    public class SubmitEvent : UnityEvent<string> { }

    [Serializable]
    public class OnChangeEvent : UnityEvent<string> { }

    [SerializeField] string m_Text = "";
    [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
    [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

    public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
    public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

    public string text {
        get { return m_Text; }
        set {
            string v = value ?? "";
            if (m_Text == v) return;
            m_Text = v;
            m_OnValueChanged.Invoke(v);
        }
    }
}

public class ScrollRect : UIBehaviour {
    [Serializable]
    public class ScrollRectEvent : UnityEvent<Vector2> { }

    [SerializeField] Vector2 m_NormalizedPosition;
    [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
    [SerializeField] RectTransform m_Content;

    public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    public Vector2 velocity { get; set; }

    public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

    public Vector2 normalizedPosition {
        get { return m_NormalizedPosition; }
        set {
            // The position is only stored and the event is raised at once; Unity's ScrollRect
            // moves its content from this value and raises onValueChanged from LateUpdate.
            if (m_NormalizedPosition == value) return;
            m_NormalizedPosition = value;
            m_OnValueChanged.Invoke(value);
        }
    }
}
