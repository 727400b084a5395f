/*
 * Shows the result of a glove draw. UIGloveResultPopup reads a title, a box sprite name, an
 * optional skip flag and a reward list from the intent, and passes only the first reward's id to
 * GloveResult. GloveResult hides the title and buttons, hands the glove data, box texture and a
 * completion callback to its GloveGachaItem, and shows the title and buttons again when that
 * callback fires.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Evdebex.UI;
using UnityEngine;

public class GloveResult : MonoBehaviour
{
   [SerializeField]
   private UILabel titleLabel;
   [SerializeField]
   private GameObject buttons;
   [SerializeField]
   private GameObject titleObject;
   [SerializeField]
   private GloveGachaItem item;
   [SerializeField]
   private string defaultAnimationName;
   [SerializeField]
   private string skipAnimationName;

   /// <summary>
   /// Chooses the skip or default animation name, and when set, Init starts the item's animation at
   /// once; otherwise Init does not start it.
   /// </summary>
   private bool skip = false;
   
   public void Init(string title, string spriteName, bool isSkip, int id)
   {
      skip = isSkip;
      InitItemList(id, spriteName);
      InitUIData(title);
      
      if (skip)
      {
         item.OnAnimationStart();
      }
   }

   private void OnAnimationComplete()
   {
      if (titleObject != null)
      {
         titleObject.SetActive(true);
      }

      if (buttons != null)
      {
         buttons.SetActive(true);
      }
   }
   
   private void InitItemList(int id, string spriteName)
   {
      GearItemData gearItemData = null;

      gearItemData = GameItemTable.Instance.GetItemData(id) as GearItemData;
      var texture = TextureExtensions.LoadGachaBoxTexture(spriteName);
      
      item.Init(gearItemData, texture, OnAnimationComplete);
      item.SetAnimationName(skip ? skipAnimationName : defaultAnimationName);
   }

   /// <summary>
   /// 결과창 타이틀 및 UI 데이터 초기화
   /// </summary>
   private void InitUIData(string title)
   {
      if (titleLabel != null)
      {
         titleLabel.text = title;
      }

      if (titleObject != null)
      {
         titleObject.SetActive(false);
      }

      if (buttons != null)
      {
         buttons.SetActive(false);
      }
   }
}

public class UIGloveResultPopup : UIPopupActivity
{
   [SerializeField]
   private GloveResult result;
   
   public override void OnCreate(Intent it)
   {
      string title = (string)it["TITLE"];
      string spriteName = it["SPRITENAME"] as string;
      var isSkip = false;
      
      // SKIP is optional and defaults to false.
      if (it.Contains("SKIP"))
      {
         isSkip = (bool) it["SKIP"];
      }
      
      // OK and cancel handlers are set before the reward check, so with an empty list the popup
      // keeps its handlers but GloveResult is never initialised.
      SetOnOK(it);
      SetOnCancel(it);

      List<GameItemReward> items = it["ITEMS"] as List<GameItemReward>;
      if (items == null || items.Count == 0)
      {
         return;
      }
      
      result.Init(title, spriteName, isSkip, items[0].ID);
   }

   public override void OnClose()
   {
      // If Escape was pressed in this frame, closing skips the achievement toast; OnCancel
      // likewise ignores a cancel made in the frame Escape went down.
      if (Input.GetKeyDown(KeyCode.Escape))
      {
            return;
      }
      UIPopupShortcut.TryAchievementToastPopup();
   }

   public override void OnCancel()
   {
      if (Input.GetKeyDown(KeyCode.Escape))
         return;

      base.OnCancel();
   }
   
   /// <summary>
   /// Routes through OnCancel, so the same Escape check applies.
   /// </summary>
   public void OnClosePopup()
   {
      OnCancel();
   }
}
