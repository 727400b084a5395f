using UnityEngine;

/// <summary>
/// One button of a RadioButtonGroup: its id, whether it is the one checked (shown by the checked
/// object, and by what a subclass does in OnChanged), and a tap that asks the group to check it.
/// </summary>
public class RadioButton : MonoBehaviour
{
	/// <summary>
	/// The id set on the button (a negative one: the group numbers the buttons in order).
	/// </summary>
	[SerializeField]
	private int id = -1;

	[SerializeField]
	private GameObject checkedObject;

	private GameObject sendTarget;

	private bool _check;

	public int ID
	{
		get { return id; }
	}

	public bool isChecked
	{
		get { return _check; }
	}

	public bool check
	{
		get { return _check; }
		set
		{
			_check = value;
			OnChanged();
		}
	}

	public virtual void Init(int buttonId, GameObject target)
	{
		id = buttonId;
		sendTarget = target;
		check = _check;
	}

	/// <summary>
	/// The checked state changed: the checked object shows it (a subclass may show it its own way).
	/// </summary>
	protected virtual void OnChanged()
	{
		if (checkedObject != null)
		{
			checkedObject.SetActive(_check);
		}
	}

	void OnClick()
	{
		if (sendTarget != null)
		{
			sendTarget.SendMessage("OnRadioButtonClick", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
