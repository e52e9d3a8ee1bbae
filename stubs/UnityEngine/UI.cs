// Stand-in for Unity's UI (UnityEngine.UI): graphics that hold what they would draw (Image, Text)
// and Button with its onClick. Adding a graphic gives its object a RectTransform.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material defaultMaterial;

        [SerializeField] internal Color m_Color = Color.white;
        [SerializeField] internal Material m_Material;

        public static Material defaultGraphicMaterial => defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")));
        public Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ?? defaultGraphicMaterial; set => m_Material = value; }
        /// <summary>
        /// Returns material unchanged; Unity also passes it through the object's IMaterialModifier
        /// components, such as Mask.
        /// </summary>
        public virtual Material materialForRendering => material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [SerializeField] internal Sprite m_Sprite;
        [SerializeField] internal float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        [SerializeField] internal string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }
}
