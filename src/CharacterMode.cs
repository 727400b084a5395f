/*
 * Initializes the scene on entry and plays the player's Award_1st animation as its idle.
 */
using Marlboro;


public class CharacterMode : GameMode
{
    public CharacterMode()
        : base(GameType.CharacterMode)
    {
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        this.Initialization();
        GameManager.player.Idle("Award_1st");
    }
}
