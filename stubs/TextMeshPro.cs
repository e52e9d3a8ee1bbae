// Stand-in for TextMesh Pro (TMPro): TextMeshProUGUI holds its text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] internal string m_text = "";

        public string text { get => m_text; set => m_text = value; }
    }
}
