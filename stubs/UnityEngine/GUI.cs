// Stands in for Unity's engine (UnityEngine): immediate-mode GUI and input. Nothing is drawn on a screen:
// each call is recorded for the host, and the host's click is taken by the first enabled button under it.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public delegate void WindowFunction(int id);

		public static bool Button(Rect rect, string text, GUIStyle style) { return Draw("button", rect, text, style.normal.background); }
		public static bool Button(Rect rect, Texture image, GUIStyle style) { return Draw("button", rect, "", image); }
		public static void Box(Rect rect, string text, GUIStyle style) { Draw("box", rect, text, style.normal.background); }
		public static void Label(Rect rect, string text, GUIStyle style) { Draw("label", rect, text, null); }
		public static void DrawTexture(Rect rect, Texture image) { Draw("texture", rect, "", image); }

		public static Rect Window(int id, Rect rect, WindowFunction function, string text, GUIStyle style)
		{
			// Calls the window function at once and returns the rect unchanged, so the window
			// never moves; Unity runs window functions apart from the caller and lets a dragged
			// window change the rect.
			function(id);
			return rect;
		}

		// gives the text the host typed, once
		public static string TextField(Rect rect, string text, int maxLength, GUIStyle style)
		{
			Draw("field", rect, text, null);
			if (Host.typed == null) return text;
			text = Host.typed.Length > maxLength ? Host.typed.Substring(0, maxLength) : Host.typed;
			Host.typed = null;
			return text;
		}

		static bool Draw(string kind, Rect rect, string text, Texture image)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(rect.x, rect.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(rect.xMax, rect.yMax, 0));
			Drawn d = new Drawn { kind = kind, text = text, texture = image == null ? null : image.name, rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), enabled = enabled };
			Host.drawn.Add(d);
			if (kind != "button" || !enabled || Host.click == null || Host.clickTaken || !d.rect.Contains(Host.click.Value))
				return false;
			return Host.clickTaken = true;
		}
	}

	// what a GUI call drew, for the host
	public class Drawn
	{
		public string kind, text, texture;
		public Rect rect;
		public bool enabled;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public Font font;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class RectOffset
	{
		public int top, right;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter }

	public enum KeyCode { Escape, Menu, Home }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Host.key == key; }
		public static bool GetKeyDown(KeyCode key) { return GetKey(key) && Host.keyBefore != key; }
		public static bool GetMouseButton(int button) { return button == 0 && Host.click != null; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button); }

		// bottom-left origin, as in Unity
		public static Vector3 mousePosition
		{
			get { return Host.click == null ? Vector3.zero : new Vector3(Host.click.Value.x, Screen.height - Host.click.Value.y, 0); }
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, where Unity reports the real screen.
		/// </summary>
		public static int width = 1280, height = 720;
	}
}
