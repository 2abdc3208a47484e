/*
 * Stand-in for Unity's UI (not Unity): a Text holds what it would show; a Button only marks its
 * object as one. What a button calls is wired by the scene.
 */
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; } = 14;
	}

	public class Button : Behaviour
	{
	}
}
