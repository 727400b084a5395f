/*
 * Routes the FSM by the state of one achievement: rewarded first, then completable, otherwise not
 * complete. The rewarded check runs before CanComplete, so a rewarded achievement always takes
 * rewardedEvent. Outside play mode, or while the AchievementManager singleton is not available, no
 * event is sent and the action does not finish.
 */
using UnityEngine;

using Marlboro.StringTable;

using Marlboro.Xml;

using Marlboro.Constants;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("특정 업적의 진행상태를 파악합니다.")]

	public class CheckAchievement : FsmStateAction

	{

        [RequiredField]

        [Tooltip("검사할 업적 보상 ID")]

        public FsmInt achievementID;



        [Tooltip("완료되지 않은 업적")]

        public FsmEvent notCompleteEvent;



        [Tooltip("완료된 업적")]

        public FsmEvent completeEvent;



        [Tooltip("보상을 지급받은 업적")]

        public FsmEvent rewardedEvent;



        public CheckAchievement()

        {

        }



        public override void OnEnter()

        {

            if (Application.isPlaying == true)

            {

                if (MonoSingleton<AchievementManager>.available == false)

                    return;



                if(MonoSingleton<AchievementManager>.instance.IsRewarded(achievementID.Value))

                {

                    Fsm.Event(rewardedEvent);

                    return;

                }



                if (MonoSingleton<AchievementManager>.instance.CanComplete(achievementID.Value))

                {

                    Fsm.Event(completeEvent);

                    return;

                }



                Fsm.Event(notCompleteEvent);

            }

        }

    }

}
