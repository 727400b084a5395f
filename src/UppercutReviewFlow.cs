/*
 * Tutorial step that forwards each uppercut count to the intro tutorial manager as mission
 * progress.
 */
using UnityEngine;

public class UppercutReviewFlow : TutorialBase
{
    public void OnCurrentUpperCount(int count)
    {
        MonoSingleton<IntroTutorialManager>.instance.ProgressMission(count, 2);
    }
}
