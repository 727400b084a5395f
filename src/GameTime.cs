using UnityEngine;

// The fight's clock. A round lasts roundTime round seconds (the clock the round panel shows) and is played in
// playTimePerRound real seconds, so round time runs roundTime / playTimePerRound times faster than real time.
// GameManager feeds it each frame's real time while the round runs (0 while paused, someone is down or no round
// runs); the boxers, buffs and systems read from it the frame's real and round time, the round's elapsed and
// left time and the game's total round time (what a replay's events are stamped with and the result reports).
// An infinite-time round (tutorials, practice, photo match) never runs out.
public static class GameTime
{
	private static float roundLength;
	private static float scale = 1f;

	// The real seconds of this frame's round play.
	public static float deltaTime { get; private set; }

	// The round seconds of this frame.
	public static float deltaRoundTime { get; private set; }

	// Round seconds played in this round.
	public static float elapsedRoundTime { get; private set; }

	// Round seconds left in this round (0 when it has run out).
	public static float leftRoundTime { get; private set; }

	// Round seconds played in this game.
	public static float totalRoundTime { get; private set; }

	public static bool isInfiniteTime { get; set; }

	// A new round of roundTime round seconds played in playTimePerRound real seconds.
	public static void Init(float roundTime, float playTimePerRound)
	{
		roundLength = Mathf.Max(0f, roundTime);
		scale = (roundLength > 0f && playTimePerRound > 0f) ? roundLength / playTimePerRound : 1f;
		leftRoundTime = roundLength;
		elapsedRoundTime = 0f;
		deltaTime = 0f;
		deltaRoundTime = 0f;
	}

	// A new game: its total time starts again and its rounds are timed (the round length stays as set).
	public static void Reset()
	{
		totalRoundTime = 0f;
		elapsedRoundTime = 0f;
		deltaTime = 0f;
		deltaRoundTime = 0f;
		isInfiniteTime = false;
	}

	// The round is over: nothing more of it runs.
	public static void ResetRound()
	{
		elapsedRoundTime = 0f;
		deltaTime = 0f;
		deltaRoundTime = 0f;
	}

	// Advances the clock by a frame's real seconds.
	public static void Update(float realDeltaTime)
	{
		deltaTime = Mathf.Max(0f, realDeltaTime);
		deltaRoundTime = deltaTime * scale;
		elapsedRoundTime += deltaRoundTime;
		totalRoundTime += deltaRoundTime;
		if (!isInfiniteTime)
		{
			leftRoundTime = Mathf.Max(0f, leftRoundTime - deltaRoundTime);
		}
	}

	// Sets the game's total round time (a replay puts the clock where its event was stamped); the round's
	// elapsed and left time move with it.
	public static void ContorlRoundTime(float totalTime)
	{
		float move = totalTime - totalRoundTime;
		totalRoundTime = totalTime;
		elapsedRoundTime = Mathf.Max(0f, elapsedRoundTime + move);
		if (!isInfiniteTime)
		{
			leftRoundTime = Mathf.Clamp(leftRoundTime - move, 0f, roundLength);
		}
	}

	// The real seconds a span of round seconds takes.
	public static float RoundTimeToRealTime(float roundTime)
	{
		return roundTime / scale;
	}
}
