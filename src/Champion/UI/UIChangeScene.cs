/*
 * Loads a scene when the attached UIButton is clicked. A set scene name takes priority; otherwise
 * the chosen scene type is used.
 */
using UnityEngine;

namespace Champion.UI
{
	[RequireComponent(typeof(UIButton))]
	[AddComponentMenu("NGUI/Interaction/Change Scene")]
	public class UIChangeScene : MonoBehaviour
	{
		[SerializeField] private string sceneName;
		[SerializeField] private Champion.SceneManagement.GameSceneType targetScene;

        void SetClickEvent()
        {
            UIButton button = GetComponent<UIButton>();
            if (button != null)
            {
                // Reset, which Unity calls when the component is added or reset in the editor,
                // registers Execute with the button's click list.
                EventDelegate.Add(button.onClick, Execute);
            }
        }
		
		void Execute ()
		{
            if (string.IsNullOrEmpty(sceneName) == false)
            {
    			MonoSingleton<GameManager>.instance.Goto(sceneName);
            }
            else
            {
                // Entering this scene type while the out-game tutorial is in use sets the tutorial
                // index before the scene change.
                if (targetScene == Champion.SceneManagement.GameSceneType.SkillEnterMode)
                {
                    var tutorialMgr = MonoSingleton<OutGameTutorialManager>.instance;
                    if (tutorialMgr != null && tutorialMgr.use)
                    {
                        tutorialMgr.curtom01Index = 2;
                    }
                }

                MonoSingleton<GameManager>.instance.Goto(targetScene);
            }
		}

        void Reset()
        {
            SetClickEvent();
        }
		
	}
}
