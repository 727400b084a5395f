/*
 * Picks the highest-rarity gear item in the inventory, then finishes and sends finishEvent. It
 * writes either that item's id or its glove-list display name into resultString.
 */
using UnityEngine;

using Marlboro.GameItem;
using MaldivesUnity;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 등급이 가장 높은 글러브를 갖아옵니다.
    /// </summary>
    [ActionCategory("Tutorial Extension")]
    [Tooltip("등급이 가장 높은 글러브를 갖아옵니다.")]
    public class GetGearItemString : FsmStateAction
    {

        [RequiredField]
        [Tooltip("글러브 관리의 리스트아이템 형식인가")]
        public FsmBool IsGearItemListString;

        [RequiredField]
        [Tooltip("결과 값을 세팅할 변수,ID혹은 리스트아이템형식의 이름반환")]
        public FsmString resultString;

        [RequiredField]
        [Tooltip("완료시 이벤트")]
        public FsmEvent finishEvent;

        public override void OnEnter()
        {
            var glove = MaldivesInventory.GetItems(GameItemCategory.Gear);
            GearItemData gearData = null;
            long sn = 0;
            // The scan keeps the first item with strictly the highest rarity. For example,
            // rarities 2, 5, 5 select the second item, because a tie does not replace the current
            // choice.
            for(int i = 0; i < glove.Count; i++)
            {
                var data = GameItemTable.Instance.GetGear(glove[i].id);
                if(gearData == null || gearData.rarity < data.rarity)
                {
                    gearData = data;
                    sn = glove[i].sn;
                }
            }
            // The flag picks the output form: false gives the table item id as text; true looks
            // the item up by serial number and formats its list name.
            if(!IsGearItemListString.Value)
            {
                resultString.Value = gearData.itemID.ToString();
            }
            else
            {
                var gearItem = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(sn);
                resultString.Value = UIGloveShopListItem.GetNameFromItem(gearItem);
            }
           
            Finish();
            Fsm.Event(finishEvent);
        }

    }
}
