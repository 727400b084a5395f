/*
 * Decides by tutorial ID whether a tutorial step is already done and sends IsClear or NotClear.
 * Glove counts as clear when the gear in slot 0 exists at level 2 or more. Glass counts as clear
 * when the main glove's ID differs from the default glove constant. ClimbBoxer counts as clear
 * when the first owned Boxer costume differs from the default costume constant. Every other ID
 * takes NotClear, no path calls Finish, and except in the Glove case each event is sent only when
 * it is assigned.
 */
using UnityEngine;


using HutongGames.PlayMaker;

using Marlboro.Tutorial;

using Marlboro.GameItem;

using Marlboro.Xml;

using Marlboro.Constants;
using System.Collections.Generic;



namespace HutongGames.PlayMaker.Actions

{
	[ActionCategory("Tutorial Extension")]

	[Tooltip("튜토리얼에 맞는 글러브 리스트이름을 가져옵니다..")]

	public class CheckAreadyClear : FsmStateAction

	{

        [RequiredField]

        public TutorialID tutorial;

        public FsmEvent IsClear;

        public FsmEvent NotClear;



        public override void OnEnter()

        {

            switch (tutorial)

            {

                case TutorialID.Glove:

                    {

                        GearItem item = MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx(0);

                        // Example: a slot-0 item at level 1 goes to NotClear and one at level 2
                        // goes to IsClear; an empty slot also counts as not clear.
                        if (item == null || item.level < 2)

                        {

                            Fsm.Event(NotClear);

                            return;

                        }



                        Fsm.Event(IsClear);

                    }

                    break;

                case TutorialID.Glass:

                    {

                        GearItem item = MonoSingleton<GameItemManager>.instance.GetMainGlove();

                        // The constant table value is cast to int before being compared with the
                        // glove's ID.
                        if (item.id != (int)ConstantTable.Instance[ConstantsType.DEFAUTL_GLOVE_ID_GRG])

                        {

                            if (IsClear != null)

                                Fsm.Event(IsClear);

                            return;

                        }



                        if (NotClear != null)

                            Fsm.Event(NotClear);

                    }

                    break;

                case TutorialID.ClimbBoxer:

                    {

                        List<CostumeItemData> myCostumes = MonoSingleton<GameItemManager>.instance.GetMyCostumeItemToItemData();



                        CostumeItemData targetData = null;

                        // Only the first Boxer costume in the list is examined; later ones are
                        // ignored even if they differ from the default.
                        for (int i = 0; i < myCostumes.Count; i++)

                        {

                            if (myCostumes[i].costumeType == CostumeType.Boxer)

                            {

                                targetData = myCostumes[i];

                                break;

                            }

                        }



                        // Owning no Boxer costume at all counts as not clear.
                        if(targetData == null)

                        {

                            if (NotClear != null)

                                Fsm.Event(NotClear);



                            return;

                        }

                        else

                        {

                            // 기본 코스튬 ID값과 다르다면

                            if (targetData.itemID != (int)ConstantTable.Instance[ConstantsType.DEFAUTL_COSTUME_ID])

                            {

                                if (IsClear != null)

                                    Fsm.Event(IsClear);

                            }

                            else

                            {

                                if (NotClear != null)

                                    Fsm.Event(NotClear);

                            }

                        }

                    }

                    break;

                default:

                    {

                        if (NotClear != null)

                            Fsm.Event(NotClear);

                    }

                    break;

            }

        }

    }

}
