/// <summary>
/// Reports the jab count to the mission guide against a target of 2.
/// </summary>
public class JabReviewFlow : TutorialBase
{
    public void OnCurrentJabCount(int jabCount)
    {
        MonoSingleton<IntroTutorialManager>.instance.ProgressMission(jabCount, 2);
    }
}
