// Stands in for the Unity engine's UnityEngine.UI controls: Selectable, Button and Toggle, pressed by the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
		}

		// A click on the button, as the player gives it.
		public void Press()
		{
			if (!isActiveAndEnabled || !interactable)
				return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		ToggleEvent m_OnValueChanged = new ToggleEvent();

		[SerializeField]
		bool m_IsOn;

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}
	}
}
