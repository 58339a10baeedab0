// Stands in for UnityEngine.GUI / GUILayout (immediate-mode GUI): nothing is drawn; a Button returns
// true once for the text the host clicked (Host.ClickGUI) during the next OnGUI pass.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend = true, float imageAspect = 0f) { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		/// <summary>
		/// GUI.enabled is never consulted, so a host click on this text is reported even while
		/// enabled is false, when Unity's disabled controls ignore input.
		/// </summary>
		public static bool Button(Rect position, string text) { return GUILayout.Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return GUILayout.Clicked(text); }
	}

	public static class GUILayout
	{
		// Set by Host.ClickGUI; cleared after the next OnGUI pass.
		internal static string pendingClick;

		internal static bool Clicked(string text)
		{
			if (pendingClick == null || pendingClick != text) return false;
			pendingClick = null;
			return true;
		}

		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return Clicked(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Clicked(text); }
		public static void Space(float pixels) { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { }

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public Font font { get; set; }
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }
}
