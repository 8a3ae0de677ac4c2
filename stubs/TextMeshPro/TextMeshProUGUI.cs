// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (package not available here): the text and
// colour of a UI label.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text { get => m_text; set => m_text = value ?? ""; }
    }
}
