/*
 * Each frame compares a character's remaining DP, as a whole percentage, with a threshold and
 * fires successEvent when the DP is at or below it.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions

{

	[ActionCategory("Tutorial Extension")]

	[Tooltip("남은 DP량을 체크한다. (비율)")]

	public class CheckRemainDPRate : FsmStateAction

	{

        [RequiredField]

        [Tooltip("검사할 캐릭터 타입")]

        public CharacterType characterType;



        [RequiredField]

        [Tooltip("남은량(%)")]

        public FsmInt rateValue;



        [RequiredField]

        [Tooltip("조건 만족시 호출될 이벤트")]

        public FsmEvent successEvent;



        public CheckRemainDPRate()

        {

        }



        public override void OnUpdate()

        {

            // Types other than Player and Enemy never fire; no Finish is called, so the check
            // repeats every update while the state stays active.
            switch (characterType)

            {

                case CharacterType.Player:

                    {

                        // normalizeDP times 100 is rounded up, so 0.345 becomes 35, which meets a
                        // threshold of 35 but not 34.
                        if (Mathf.CeilToInt(GameManager.player.normalizeDP * 100) <= rateValue.Value)

                            Fsm.Event(successEvent);

                    }

                    break;

                case CharacterType.Enemy:

                    {

                        if (Mathf.CeilToInt(GameManager.enemy.normalizeDP * 100) <= rateValue.Value)

                            Fsm.Event(successEvent);

                    }

                    break;

            }

        }

    }

}
