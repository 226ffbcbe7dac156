// A plain stand-in for the Unity engine's immediate-mode GUI and input. In place of a renderer,
// every drawing call adds one line to GUI.record: its kind, its rect where it has one, and its text
// or the texture's name. The host sets the keys pressed and the click of each pass.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() {
			return "(" + x + ", " + y + ", " + width + ", " + height + ")";
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public enum KeyCode { Space, Mouse0 }

	public static class Input {
		/// <summary>The keys that the host pressed in this frame.</summary>
		public static readonly HashSet<KeyCode> keys_down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) {
			return keys_down.Contains(key);
		}
	}

	public static class GUI {
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		/// <summary>What this pass drew, a line each.</summary>
		public static readonly List<string> record = new List<string>();
		/// <summary>This pass's click, or null.</summary>
		public static Vector2? click;

		internal static void Draw(string kind, Rect? rect, string text) {
			record.Add(kind + (rect.HasValue ? " " + rect.Value : "") + " " + text);
		}

		public static void Label(Rect position, string text) {
			Draw("Label", position, text);
		}

		public static void Label(Rect position, Texture image) {
			Draw("Label", position, image.name);
		}

		public static void Box(Rect position, string text) {
			Draw("Box", position, text);
		}

		public static void Box(Rect position, Texture image) {
			Draw("Box", position, image.name);
		}

		/// <summary>True when this pass's click lies inside position.</summary>
		public static bool Button(Rect position, string text) {
			Draw("Button", position, text);
			return click.HasValue && click.Value.x >= position.x && click.Value.x < position.x + position.width
				&& click.Value.y >= position.y && click.Value.y < position.y + position.height;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
			Draw("Window", clientRect, text);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout {
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text) {
			return GUI.Window(id, screenRect, func, text);
		}

		public static void BeginArea(Rect screenRect) {
		}

		public static void EndArea() {
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			return scrollPosition;
		}

		public static void EndScrollView() {
		}

		public static void BeginVertical() {
		}

		public static void EndVertical() {
		}

		public static void Box(string text) {
			GUI.Draw("Box", null, text);
		}
	}

	public static class GUILayoutUtility {
		public static Rect GetRect(float width, float height) {
			return new Rect(0, 0, width, height);
		}
	}
}
