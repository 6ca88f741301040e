// Stand-in for Unity's UnityEngine.UI.Text: a label that holds its text; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
