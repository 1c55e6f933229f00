// Stand-in for the Unity engine (UnityEngine.UI): Image, RawImage and layout group holders (nothing is drawn or
// laid out; the values are kept).
namespace UnityEngine.UI;

public class Image : MaskableGraphic {
    [SerializeField] Sprite m_Sprite;

    public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
}

public class RawImage : MaskableGraphic {
    [SerializeField] Texture m_Texture;

    public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
}

public abstract class LayoutGroup : EventSystems.UIBehaviour { }

public class HorizontalLayoutGroup : LayoutGroup { }

public class VerticalLayoutGroup : LayoutGroup { }
