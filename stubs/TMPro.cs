// Stand-in for TextMeshPro (TMPro): a UI text is its string and whether it is shown.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text; }
}
