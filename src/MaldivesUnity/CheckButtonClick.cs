using UnityEngine;

namespace MaldivesUnity
{
	/// <summary>
	/// Put on a widget the tutorial lets the player touch: when the touch of its kind (trigger) happens on
	/// the widget, functionName is sent to target with the widget as argument (TutorialUI releases its
	/// restriction so).
	/// </summary>
	public class CheckButtonClick : MonoBehaviour
	{
		public enum Trigger
		{
			OnClick,
			OnPress,
			OnRelease,
			OnDoubleClick,
		}

		public GameObject target;
		public string functionName;
		public Trigger trigger = Trigger.OnClick;

		void OnClick()
		{
			if (this.enabled && this.trigger == Trigger.OnClick)
			{
				this.Send();
			}
		}

		void OnDoubleClick()
		{
			if (this.enabled && this.trigger == Trigger.OnDoubleClick)
			{
				this.Send();
			}
		}

		void OnPress(bool isPressed)
		{
			if (this.enabled && ((isPressed && this.trigger == Trigger.OnPress) || (!isPressed && this.trigger == Trigger.OnRelease)))
			{
				this.Send();
			}
		}

		private void Send()
		{
			if (string.IsNullOrEmpty(this.functionName))
			{
				return;
			}
			GameObject receiver = (this.target != null) ? this.target : this.gameObject;
			receiver.SendMessage(this.functionName, this.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
