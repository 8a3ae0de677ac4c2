// Stand-in for Unity's UnityEngine.UI.Text (engine not available here).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
