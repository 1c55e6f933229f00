// Stand-in for the Unity engine (UnityEngine.UI): Graphic and Text holders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public abstract class Graphic : UIBehaviour {
    [SerializeField] Color m_Color = Color.white;

    /// <summary>
    /// Only stores the color; Unity's Graphic also marks itself for redraw.
    /// </summary>
    public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    public RectTransform rectTransform => transform as RectTransform;
}

public abstract class MaskableGraphic : Graphic { }

public class Text : MaskableGraphic {
    [SerializeField] string m_Text = "";
    [SerializeField] int m_FontSize = 14;

    public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
}
