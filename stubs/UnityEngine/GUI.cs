// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIContent, GUISkin): nothing is laid out or drawn; a control reports a click that the host or a test made on its text.
namespace UnityEngine
{
	public class GUIContent
	{
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }

		public string text { get; set; }
		public string tooltip { get; set; }
	}

	public sealed class GUISkin : Object
	{
		public GUISkin() { }
	}

	public sealed class GUILayoutOption
	{
		GUILayoutOption() { }
	}

	public class GUI
	{
		static GUISkin s_Skin;

		public delegate void WindowFunction(int id);

		public static GUISkin skin { get { return s_Skin ? s_Skin : (s_Skin = new GUISkin { name = "GameSkin" }); } set { s_Skin = value; } }

		public static void DragWindow(Rect position) { }

		/// <summary>Whether the host or a test clicked the control showing this text this frame; a click is used once.</summary>
		internal static bool Clicked(string text)
		{
			Engine.s_GUIShown.Add(text);
			if (text == null || Engine.s_GUIClicked != text) return false;
			Engine.s_GUIClicked = null;
			return true;
		}
	}

	public class GUILayout
	{
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			Engine.s_GUIShown.Add(text);
			func(id);
			return screenRect;
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Engine.s_GUIShown.Add(text);
			if (Engine.s_GUITypedOver == text) Engine.s_bGUITypeNext = true;
		}
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(content.text); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return GUI.Clicked(content.text) ? !value : value; }
		/// <summary>Keeps its text, unless the host or a test typed into the field after that label this frame.</summary>
		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			if (Engine.s_bGUITypeNext)
			{
				text = Engine.s_GUITyped;
				Engine.s_bGUITypeNext = false;
				Engine.s_GUITypedOver = null;
			}
			Engine.s_GUIShown.Add(text);
			return text;
		}
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}
}
