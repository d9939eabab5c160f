// Stand-in for TextMeshPro's UI label (TMPro.TextMeshProUGUI): it holds its text and colour; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1);
    }
}
