/*
 * Leaderboard mode that records the player's current animation on entry and plays it again on
 * leaving.
 */
using UnityEngine;

public class LearderBoardMode : GameMode
{
    AnimationHelper animationHelper;

    string backupAnimation;

    public LearderBoardMode() : base(GameType.LeaderBoardMode) { }

    public override void OnEnterMode()
    {
        // Caches the player's AnimationHelper on first entry. OnLeaveMode uses this field, so it
        // expects OnEnterMode to have run first.
        if (animationHelper == null)
            animationHelper = GameManager.player.GetComponent<AnimationHelper>();

        backupAnimation = animationHelper.current;

        base.OnEnterMode();
    }

    public override void OnLeaveMode()
    {
        animationHelper.Play(backupAnimation);

        base.OnLeaveMode();
    }
}
