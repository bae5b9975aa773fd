// Stand-in for the Arabic-text asset's component: it puts its Text into the Text beside it. Letter
// shaping is the renderer's work and is not rebuilt.
public class ArabicText : UnityEngine.MonoBehaviour
{
    public string Text;

    public void UpdateText() => GetComponent<UnityEngine.UI.Text>().text = Text;
}
