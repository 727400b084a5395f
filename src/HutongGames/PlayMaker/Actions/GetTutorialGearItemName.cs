/*
 * Chooses one glove from the inventory, either the highest-rarity one or a sub glove to pair with
 * the main glove. It outputs that glove's list name and id, then sends finishEvent. Both selectors
 * report the chosen serial number through an out parameter and return false when nothing
 * qualifies. In that case no output changes and no event is sent.
 */
using UnityEngine;

using Marlboro.GameItem;
using MaldivesUnity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 튜토리얼에 맞는 글러브 리스트이름을 가져옵니다..
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("튜토리얼에 맞는 글러브 리스트이름을 가져옵니다..")]
    public class GetTutorialGearItemName : FsmStateAction
    {

        [RequiredField]
        [Tooltip("결과 값")]
        public FsmString resultString;

        [RequiredField]
        [Tooltip("결과 값")]
        public FsmInt resultId;

        [RequiredField]
        [Tooltip("완료시 이벤트")]
        public FsmEvent finishEvent;

        [RequiredField]
        [Tooltip("서브 글러브의 이름을 가져오는가")]
        public FsmBool IsSubGearItemName = false;

        public override void OnEnter()
        {
            bool result = false;
            long sn = 0;
            if(IsSubGearItemName.Value)
            {
                result = GetSubGlove(out sn);
            }
            else
            {
                result = GetHighestGlove(out sn);
            }
            
            if(result)
            {
                var gearItem = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(sn);
                resultString.Value = UIGloveShopListItem.GetNameFromItem(gearItem);
                resultId.Value = gearItem.id;
                Fsm.Event(finishEvent);
            }
        }

        /// <summary>
        /// Uses the same strict-greater scan as GetGearItemString, so ties keep the earlier item.
        /// An empty inventory returns false with targetSn -1.
        /// </summary>
        protected bool GetHighestGlove(out long targetSn)
        {
            var glove = MaldivesInventory.GetItems(GameItemCategory.Gear);
            GearItemData gearData = null;
            targetSn = -1;
            for (int i = 0; i < glove.Count; i++)
            {
                var data = GameItemTable.Instance.GetGear(glove[i].id);
                if (gearData == null || gearData.rarity < data.rarity)
                {
                    gearData = data;
                    targetSn = glove[i].sn;
                }
            }
            return gearData != null;
        }

        /// <summary>
        /// Priority ranks main option types, with lower values preferred; the scan starts at
        /// Assault, so any type is eligible at first.
        /// </summary>
        protected bool GetSubGlove(out long targetSn)
        {
            var priority = new System.Collections.Generic.Dictionary<MainOptionType, int>()
            {
                { MainOptionType.None, 0 },
                { MainOptionType.Punch, 1 },
                { MainOptionType.RightHook, 2 },
                { MainOptionType.LeftHook, 3 },
                { MainOptionType.Assault, 4 }
            };

            var glove = MaldivesInventory.GetItems(GameItemCategory.Gear);
            targetSn = -1;
            // Selection only goes ahead while the glove shop's last tab is GEAR.
            if (glove == null || UIGloveShopTap.lastTab != UIGloveShopTap.Tap.GEAR)
                return false;

            var mainGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
            var mainGloveData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(mainGlove.sn);
            var costMax = MonoSingleton<GameItemManager>.instance.GetGloveCostMax();
            var currCost = MonoSingleton<GameItemManager>.instance.GetGloveCost();
            int rarity = 0;
            MainOptionType type = MainOptionType.Assault;
            // A candidate must not have the id given by the USE_GLOVE_TABLE constant, must not be
            // the main glove, and must not share its main option type. It must also fit the
            // remaining cost, costMax - currCost >= Rarity.
            for(int i = 0; i < glove.Count; i++)
            {
                var gearItem = glove[i] as GearItem;
                if (gearItem == null)
                    continue;

                if (Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.USE_GLOVE_TABLE] == gearItem.id)
                    continue;
                
                if (mainGlove.sn == gearItem.sn)
                    continue;

                var gearData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(gearItem.sn);
                if (mainGloveData.mainOptionType == gearData.mainOptionType)
                    continue;

                // A candidate ranked worse than the best so far is skipped, and one of the same
                // type wins only if its rarity is not lower. For example, with 3 cost left, a
                // Punch gear of rarity 2 replaces a LeftHook one, and a later RightHook of rarity
                // 3 is skipped.
                if (priority[gearData.mainOptionType] > priority[type])
                    continue;

                if(costMax - currCost >= gearItem.Rarity)
                {
                    if (gearData.mainOptionType == type && gearItem.Rarity < rarity)
                        continue;

                    targetSn = gearItem.sn;
                    rarity = gearItem.Rarity;
                    type = gearData.mainOptionType;
                }
            }
            // -1 means no candidate fit.
            return !(targetSn == -1);            
        }
    }
}
