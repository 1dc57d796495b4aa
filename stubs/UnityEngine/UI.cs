// Stand-in for Unity's uGUI (UnityEngine.UI): graphics keep their text, colour, image and state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public void SetAllDirty() { }
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
	public class RawImage : MaskableGraphic { public Texture texture; }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}
	public class Selectable : MonoBehaviour
	{
		bool _interactable = true;
		/// <summary>An animated transition: the Animator beside it gets the state's trigger (Normal or Disabled).</summary>
		public bool interactable
		{
			get { return _interactable; }
			set { _interactable = value; var a = GetComponent<Animator>(); if (a != null) a.SetTrigger(value ? "Normal" : "Disabled"); }
		}
	}
	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A tap on the button (host side): runs onClick when interactable.</summary>
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
	public class InputField : Selectable
	{
		public string text = "";
		TouchScreenKeyboard keyboard;
		/// <summary>A tap opens the on-screen keyboard, as on a device; what is typed there goes into the field.</summary>
		void OnClick() { keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default); }
		void Update() { if (keyboard != null) text = keyboard.text; }
	}
}
