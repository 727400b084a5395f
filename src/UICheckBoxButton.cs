/*
 * Checkbox that reacts to one chosen input event. The hover, press, select and click messages each
 * check it against trigger, and on a match Send flips checkObject's active state, which is the
 * checked flag. It then sends functionName to target with this GameObject as the argument, and a
 * null target falls back to this object.
 */
using UnityEngine;

public class UICheckBoxButton : MonoBehaviour
{
	public GameObject target;
	public GameObject checkObject; 
	public string functionName;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public Trigger trigger = Trigger.OnClick;

	public bool IsChecked
	{
		get
		{
			return checkObject == null ? false : checkObject.activeSelf;
		}
		set
		{
			if (checkObject == null)
			{
				return;
			}

			checkObject.SetActive(value);
		}
	}

	void Start()
	{
	}

	void OnHover(bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) ||
				(!isOver && trigger == Trigger.OnMouseOut)) Send();
		}
	}

	void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) ||
				(!isPressed && trigger == Trigger.OnRelease)) Send();
		}
	}

	void OnSelect(bool isSelected)
	{
		if (enabled)
		{
			// Selection acts as hover only when it is lost or under the controller scheme; under
			// other schemes, gaining selection does nothing.
			if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)
				OnHover(isSelected);
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		// With no function name, the checked state is not toggled either.
		if (string.IsNullOrEmpty(functionName)) return;

		if (target == null)
			target = gameObject;

		IsChecked = !IsChecked;

		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
