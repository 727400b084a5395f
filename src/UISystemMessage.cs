/*
 * Shows a message on the active label for a set time and then hides it. Whichever instance was
 * enabled last becomes the static instance. Write sets the text, restores the original scale and
 * records an end time. FixedUpdate checks that time and, once it passes, shrinks the object and
 * calls the end handler. Hiding is done by scaling to 0.01 instead of deactivating, so FixedUpdate
 * keeps running.
 */
using Marlboro;
using Marlboro.MatchRound;
using UnityEngine;

public class UISystemMessage : MonoBehaviour
{
	public delegate void EndEventHandler();

	protected UILabel _label;

	protected static UISystemMessage _instance;

	protected float endTime;

	protected Vector3 _orgScale;

	protected UISystemMessage.EndEventHandler _endEventHandler;

	protected Vector3 hideScale = new Vector3(0.01f, 0.01f, 0.01f);

	public static UISystemMessage instance
	{
		get
		{
			return UISystemMessage._instance;
		}
	}

	public UISystemMessage.EndEventHandler endEventHandler
	{
		get
		{
			return this._endEventHandler;
		}
		set
		{
			this._endEventHandler = value;
		}
	}

	protected bool show
	{
		get
		{
			return base.transform.localScale != this.hideScale;
		}
		set
		{
			base.transform.localScale = ((!value) ? this.hideScale : this._orgScale);
		}
	}

	protected string text
	{
		set
		{
			if (this._label != null)
			{
				this._label.text = value;
			}
		}
	}

	private void Awake()
	{
		this._label = base.GetComponent<UILabel>();
		// The scale at Awake is treated as the visible scale that show restores.
		this._orgScale = base.transform.localScale;
	}

	private void OnEnable()
	{
		UISystemMessage._instance = this;
	}

	private void OnDisable()
	{
		if (UISystemMessage._instance == this)
		{
			UISystemMessage._instance = null;
		}
	}

	public void Write(string msg, float time, UISystemMessage.EndEventHandler endEvent = null)
	{
		// In PlayGround matches messages are ignored, including their end handler.
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.PlayGround)
		{
			return;
		}
		// For example, a fixed time of 12.0 and a time of 3 hide the message at 15.0 or later.
		this.endTime = Time.fixedTime + time;
		this.text = msg;
		this.show = true;
		this._endEventHandler = endEvent;
	}

	public void Write(string msg, float time, float size, UISystemMessage.EndEventHandler endEvent = null)
	{
		if (MonoSingleton<GameManager>.instance.matchType == MatchType.PlayGround)
		{
			return;
		}
		this.Write(msg, time, endEvent);
		// Applied after Write, so this size replaces the original scale; Z is always 1.
		base.transform.localScale = new Vector3(size, size, 1f);
	}

	private void FixedUpdate()
	{
		if (Time.fixedTime >= this.endTime)
		{
			this.show = false;
			if (this._endEventHandler != null)
			{
				UISystemMessage.EndEventHandler handler = this._endEventHandler;
				this._endEventHandler = null;
				handler();
			}
		}
	}
}
