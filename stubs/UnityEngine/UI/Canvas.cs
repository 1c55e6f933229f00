// Stand-in for the Unity engine (UnityEngine): Canvas and CanvasGroup holders (nothing is drawn; the values are kept).
namespace UnityEngine;

[RequireComponent(typeof(RectTransform))]
public sealed class Canvas : Behaviour { }

public sealed class CanvasGroup : Behaviour {
    [SerializeField] float m_Alpha = 1f;

    public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
}
