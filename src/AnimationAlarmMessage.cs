/*
 * Shows a text message on the attached UILabel with a one-shot iTween animation. The object moves
 * to a configured local position while its scale punches, and once the move completes it can
 * destroy itself.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class AnimationAlarmMessage : MonoBehaviour
{
	private UILabel message;

	[SerializeField]
	private iTween.EaseType easeType;

	[SerializeField]
	private Vector3 amount = Vector3.zero;

	[SerializeField]
	private float speed = 100f;

	[SerializeField]
	private bool isAutoDestory = true;

	public string text
	{
		get
		{
			return message.text;
		}
		set
		{
			message.text = value;
		}
	}

	private void Awake()
	{
		message = GetComponent<UILabel>();
	}

	/// <summary>
	/// The amount vector is the absolute local target position, not an offset. Because the move is
	/// driven by speed, its duration grows with the distance.
	/// </summary>
	public void Show(string str)
	{
		text = str;
		iTween.MoveTo(base.gameObject, iTween.Hash("position", amount, "islocal", true, "speed", speed, "easetype", easeType.ToString(), "oncomplete", "OnCompleted", "oncompletetarget", base.gameObject));
		iTween.PunchScale(base.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.5f));
	}

	private void OnCompleted()
	{
		if (isAutoDestory)
		{
			GameObjectUtils.SafeDestroy(base.gameObject);
		}
	}
}
