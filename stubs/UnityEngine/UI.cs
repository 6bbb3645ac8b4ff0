// Stands in for UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and the immediate-mode GUI (state only).
using System.Collections.Generic;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners accumulate and run in the order added.</summary>
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem cur;
		/// <summary>
		/// Never null here, because the first read creates an EventSystem, whereas Unity gives null
		/// when the scene has none.
		/// </summary>
		public static EventSystem current { get => cur ?? (cur = new EventSystem()); set => cur = value; }
		/// <summary>What the host set in Engine.PointerOverUI.</summary>
		public bool IsPointerOverGameObject() => Engine.PointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => Engine.PointerOverUI;
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		/// <summary>Half the font size per character.</summary>
		public float preferredWidth => (text ?? "").Length * fontSize * 0.5f;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Button : UIBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : UIBehaviour
	{
		public class SubmitEvent : UnityEvent<string> { }
		public string text { get; set; } = "";
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		/// <summary>
		/// Does nothing in this stub; in Unity it focuses the field so it takes keyboard input.
		/// </summary>
		public void ActivateInputField() { }
	}
}

namespace UnityEngine
{
	/// <summary>Buttons and labels only record their text (Engine.GuiTexts); Engine.PressGui presses one.</summary>
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Engine.GuiTexts.Add(text);
			return text == Engine.PressGui;
		}

		public static void Label(Rect position, string text) => Engine.GuiTexts.Add(text);
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) => Engine.GuiTexts.Add(text);
	}

	public sealed class GUILayoutOption { }
}
