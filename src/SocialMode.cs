/*
 * The social screen (SocialPanel: friends, search, invitations), opened from the common menu.
 */
public class SocialMode : GameMode
{
    public SocialMode() : base(GameType.SocialMode) { }
}
