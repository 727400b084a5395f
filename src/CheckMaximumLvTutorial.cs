/*
 * Holds a flag saying whether the maximum-level tutorial should show, and gates it in the getter.
 * The getter returns false, whatever was set, while the tutorial manager singleton is unavailable,
 * while TutorialManager.Use is off, or once Tutorial_Grade_Step1 is cleared. Only otherwise does
 * it return the stored value.
 */
using UnityEngine;

public class CheckMaximumLvTutorial : MonoSingleton<CheckMaximumLvTutorial>
{
    bool _showMaximumLvTutorial = false;
    public bool showMaximumLvTutorial
    {
        get 
        {
            if (MonoSingleton<TutorialManager>.available == false || TutorialManager.Use == false)
            {
                return false;
            }
            else if( MonoSingleton<TutorialManager>.instance.IsTutorialClear(Marlboro.Tutorial.TutorialID.Tutorial_Grade_Step1) == true )
            {
                return false;
            }

            return _showMaximumLvTutorial; 
        }
        set { _showMaximumLvTutorial = value; }
    }

    public override bool destroyOnLoad
	{
		get
		{
			return false;
		}
	}

	public override void OnReset()
	{

	}
}
