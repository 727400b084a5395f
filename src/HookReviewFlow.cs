/// <summary>
/// Reports the hook count to the mission guide against a target of 2.
/// </summary>
public class HookReviewFlow : TutorialBase
{
    public void OnCurrentHookCount(int count)
    {
        MonoSingleton<IntroTutorialManager>.instance.ProgressMission(count, 2);
    }
}
