using System.Collections.Generic;
using UnityEngine;

// The player's input in a fight, and the back key. The round panel's buttons (evade, clinch, mega punch) give
// their commands through it; a touch on the ring that no button took gives a punch: a tap a jab, a sideways
// swipe a hook, an upward swipe an uppercut, thrown with the hand of the screen's half it began on (a hook with
// the hand opposite to the swipe's way). While IsCharControlInputActivation is off (a cut-scene, a tutorial step,
// a pause) the player's boxer takes no command from it; with isMultiTouchEnabled off only the first finger counts.
// The back key goes to the screens' back handling while IsBackInputActivation is on.
public class InputManager : MonoSingleton<InputManager>
{
	// A touch that moves less than this share of the screen's height is a tap.
	private const float TapDistanceRate = 0.05f;

	private class Stroke
	{
		public Vector2 start;
		public bool taken;
	}

	private readonly Dictionary<int, Stroke> strokes = new Dictionary<int, Stroke>();
	private static int buttonFrame = -1;

	public bool IsCharControlInputActivation { get; set; }
	public bool isMultiTouchEnabled { get; set; }
	public bool IsBackInputActivation { get; set; }

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void Init()
	{
		base.Init();
		IsCharControlInputActivation = true;
		isMultiTouchEnabled = false;
		IsBackInputActivation = true;
		strokes.Clear();
	}

	// A button took this frame's touch: it gives no punch.
	public static void OnButtonPressed()
	{
		buttonFrame = Time.frameCount;
	}

	public static void OnEvadeButtonPressed(bool left)
	{
		OnButtonPressed();
		Give(left ? CommandID.Evade_L : CommandID.Evade_R);
	}

	public static void OnClinchButtonPressed()
	{
		OnButtonPressed();
		Give(CommandID.Clinch);
	}

	public static void OnMegaPunchButtonPressed()
	{
		OnButtonPressed();
		Give(CommandID.MegaPunch);
	}

	// A command of the player to its boxer, when the player may command it: while a tutorial restricts the keys, only
	// the restricted command.
	private static void Give(CommandID command)
	{
		if (!available || !instance.IsCharControlInputActivation)
		{
			return;
		}
		if (GameManager.keyRestrictions != CommandID.None && GameManager.keyRestrictions != command)
		{
			return;
		}
		Character boxer = GameManager.player;
		if (boxer == null)
		{
			return;
		}
		boxer.Command(command);
	}

	// The back key: the screens go back, as the top menu's back button does (the UI first, then the game mode,
	// then the scene before); before the game runs, only the UI.
	public void OnBack()
	{
		if (!IsBackInputActivation)
		{
			return;
		}
		if (MonoSingleton<GameManager>.available && MonoSingleton<GameManager>.instance.sceneManager != null)
		{
			MonoSingleton<GameManager>.instance.OnBackButton();
		}
		else if (Champion.UI.UIManager.instance != null)
		{
			Champion.UI.UIManager.instance.Back();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBack();
		}

		if (Input.touchCount == 0)
		{
			strokes.Clear();
			return;
		}
		Touch[] touches = Input.touches;
		int count = isMultiTouchEnabled ? touches.Length : Mathf.Min(1, touches.Length);
		for (int i = 0; i < count; i++)
		{
			ReadTouch(i, touches[i]);
		}
	}

	private void ReadTouch(int finger, Touch touch)
	{
		Stroke stroke;
		switch (touch.phase)
		{
			case TouchPhase.Began:
				strokes[finger] = new Stroke { start = touch.position, taken = buttonFrame == Time.frameCount };
				break;
			case TouchPhase.Ended:
				if (strokes.TryGetValue(finger, out stroke))
				{
					strokes.Remove(finger);
					if (!stroke.taken && GameManager.rounding)
					{
						Give(Recognize(stroke.start, touch.position));
						GameManager.OnPlayerInput();
					}
				}
				break;
			case TouchPhase.Canceled:
				strokes.Remove(finger);
				break;
		}
	}

	// The punch of a stroke from start to end.
	private static CommandID Recognize(Vector2 start, Vector2 end)
	{
		Vector2 move = end - start;
		bool leftHalf = start.x < Screen.width * 0.5f;
		float tap = Screen.height * TapDistanceRate;
		if (move.magnitude < tap)
		{
			return leftHalf ? CommandID.Jab_L : CommandID.Jab_R;
		}
		if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
		{
			return move.x > 0f ? CommandID.Hook_L : CommandID.Hook_R;
		}
		if (move.y > 0f)
		{
			return leftHalf ? CommandID.Uppercut_L : CommandID.Uppercut_R;
		}
		return leftHalf ? CommandID.Jab_L : CommandID.Jab_R;
	}

	public override void OnReset()
	{
		strokes.Clear();
		IsCharControlInputActivation = true;
		isMultiTouchEnabled = false;
		IsBackInputActivation = true;
	}
}
