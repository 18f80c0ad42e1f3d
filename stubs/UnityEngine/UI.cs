// Stand-in for Unity's uGUI (UnityEngine.UI) as TextPixelPerfect calls it: Text keeps its text and measures it plainly
// (half the font size a character, the font size a line); rectTransform is the object's RectTransform. No rendering.
// UnityEngine.Events is only imported by the game (FieldFollow), nothing of it is used.
using System.Linq;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string m_Text = "";
		public int fontSize = 14;
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		string[] Lines { get { return m_Text.Split('\n'); } }
		public float preferredWidth { get { return Lines.Max(l => l.Length) * fontSize * 0.5f; } }
		public float preferredHeight { get { return Lines.Length * fontSize; } }
	}
}

namespace UnityEngine.Events
{
	// Only here so that `using UnityEngine.Events;` finds the namespace.
	static class NamespacePlaceholder { }
}
