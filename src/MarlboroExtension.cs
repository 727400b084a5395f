/*
 * Turns game records into the strings, sprite names and yes/no answers that the UI needs. Reward
 * items are routed by their TYPE code. Icon and short-description lookups go through two static
 * dictionaries of per-type delegates, with a RewardTable fallback for any other code. Reward text
 * and reward descriptions use if-else chains over the same codes and build StringTable format
 * keys. Other helpers read currency balances from PCDataManager or the inventory, format remaining
 * time spans, set NGUI sliders, sprites and thumbnails, and answer VIP, stat and gacha questions.
 * Almost every method reads loaded singleton tables, and the two lookup dictionaries are the only
 * static state.
 */
using UnityEngine;
using System.Collections.Generic;
using MaldivesUnity;
using System.Text;
using MaldivesUnity.Util;
using System;
using Marlboro.Xml;
using Marlboro.Stat;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.UserData;
using Marlboro.Common;
using Marlboro.Coach;
using Marlboro.Box;
using Marlboro.Country;
using Marlboro.Constants;
using Marlboro.Gacha;
using Marlboro.Bill;
using Marlboro.MatchRound;
using Marlboro.Shop;
using Marlboro.Vip;
using Marlboro.StringTable;

public static class MarlboroExtension
{
	///<summary> let's make it easy. simple rewards - glove, stat</summary>
	private static string GetIconNameFromGameItem(RewardItem reward)
	{
		// When no item matches the ID, the null-conditional gives a null icon name instead of
		// throwing.
		var data = GameItemTable.Instance.GetItemData(reward.ID);

		return data?.iconName;
	}
	///<summary> let's make it easy. simple rewards - glove, stat</summary>
	private static string GetIconNameFromRewardTable(RewardItem reward)
	{
		// The icon is chosen by TYPE alone and the ID is ignored, so every reward of one type
		// shares one icon.
		return RewardTable.Instance.GetIconName(reward.TYPE);
	}

	private static string GetIconNameFromBox(RewardItem reward)
	{

		var data = BoxTable.Instance.GetBoxData(reward.ID);
		// Starts empty, so a missing box yields "" rather than null, unlike the game-item path.
		var s = string.Empty;

		if(data != null){
			s = data.BoxImage;
		}

		return s;
	}

	delegate string GetStringFunc(RewardItem reward);

	/// <summary>
	/// Only "I" (items) and "E" (boxes) need a per-ID lookup. Every other TYPE code falls through
	/// to RewardTable in GetIconName. A new per-ID type needs an entry here.
	/// </summary>
	private static Dictionary<string, GetStringFunc> IconNameFuncs = new Dictionary<string, GetStringFunc>{
		{ "I", GetIconNameFromGameItem }
		,{ "E", GetIconNameFromBox }
	};

	public static string GetIconName(this RewardItem reward)
	{
		GetStringFunc func = null;

		// TryGetValue leaves func null for unknown codes. A null TYPE makes Dictionary throw
		// ArgumentNullException.
		IconNameFuncs.TryGetValue(reward.TYPE, out func);

		if(func != null){
			return func(reward);
		}
		else{
			return GetIconNameFromRewardTable(reward);
		}

	}

	//-------------------

	private static string GetDescFromCommon(RewardItem reward)
	{
		// The format key depends only on the type, and VALUE fills the placeholder. For example, a
		// reward with VALUE 500 is formatted with 500.
		var id = RewardTable.Instance.GetDescId(reward.TYPE);

		return StringTable.Instance.Format(id, reward.VALUE);
	}

	private static string GetDescFromBox(RewardItem reward)
	{
		// Stays null when the box ID is unknown, and that null is then passed as the format
		// argument.
		string tier = null;

		var data = BoxTable.Instance.GetBoxData(reward.ID);

		if(data != null){
			// BoxTier is itself a string key, so it is localized before being inserted.
			tier = StringTable.Instance.GetItem(data.BoxTier);
		}

		var id = RewardTable.Instance.GetDescId(reward.TYPE);

		return StringTable.Instance.Format(id, tier);
	}

	private static string GetDescFromItem(RewardItem reward)
	{
		var data = GameItemTable.Instance.GetItemData(reward.ID);

		// Costume items get no description. A missing item or any other category falls back to the
		// common type-based text.
		if(data != null && data.category == GameItemCategory.Costume){
			return string.Empty;
		}
		else{
			return GetDescFromCommon(reward);
		}
	}

	/// <summary>
	/// Same dispatch as IconNameFuncs. Types not listed here go to GetDescFromCommon.
	/// </summary>
	private static Dictionary<string, GetStringFunc> descFuncs = new Dictionary<string, GetStringFunc>{
		{ "E", GetDescFromBox }
		,{ "I", GetDescFromItem }
	};

	public static string GetDesc(this RewardItem reward)
	{
		GetStringFunc func = null;

		descFuncs.TryGetValue(reward.TYPE, out func);

		if(func != null){
			return func(reward);
		}
		else{
			return GetDescFromCommon(reward);
		}
	}

	public static bool IsExpired(this CRMConditionInfo crm)
	{
		// A null condition counts as not expired.
		return (crm != null) && CommonUtil.IsExpired(crm.expired_date);
	}

	public static bool CanComplete(this VipInfo vip, VipGradeType grade)
	{
		// Grades above Bronze need the grade just below to be unlocked. This relies on
		// VipGradeType values being consecutive integers. Bronze skips the check.
		if(grade > VipGradeType.Bronze){
			VipGradeType prevGraed = (VipGradeType)((int)grade - 1);

			if(!vip.IsUnlock(prevGraed)){
				return false;
			}
		}

		// A grade that is already unlocked can't be completed again.
		if(vip.IsUnlock(grade)){
			return false;
		}

		var data = vip.data;

		// Missing VIP data or missing option data for the grade both give false.
		if(data == null){
			return false;
		}
		var option = vip.data.GetOptionData(grade);

		if(option == null){
			return false;
		}

		var unlockId = option.unlockId;

		// True when the grade's unlock achievement can be completed now or has already been
		// rewarded.
		return MonoSingleton<AchievementManager>.instance.CanComplete(unlockId) || MonoSingleton<AchievementManager>.instance.IsRewarded(unlockId);
	}

	public static string GetPriceIconName(this ShopItemData shopItem){
		return GetPriceIconName(shopItem.priceType);
	}

    public static string GetPriceIconName(this string priceType) {
		// Only "C" and "G" map to icons, and any other code, including "B", gives "". A null
		// priceType throws on Equals.
		if (priceType.Equals("C")) {
			return GetPriceIconName(eMoneyType.Star);
		}
		else if (priceType.Equals("G")) {
			return GetPriceIconName(eMoneyType.Gold);
        }

		return string.Empty;
    }

    public static string GetPriceIconName(eMoneyType type)
	{
		// Money types not listed here give an empty sprite name.
		switch(type)
		{
			case eMoneyType.Gold:  return "top_money"; 
			case eMoneyType.Star:  return "top_gold";
			case eMoneyType.BlackGold: return"TCH_ClanGUI_ico_BlackGold";
			case eMoneyType.Spirit:	return "TCH_ClanGUI_ico_FightPoint";
		}

		return string.Empty;
	}
    
    /// <summary>
    /// 내 재화 가져오기.
    /// </summary>
	public static long GetMoney(this string priceType, int priceItemId = 0)
	{
		// A nonzero item ID takes precedence. The balance is then that item's inventory count and
		// priceType is not read, so it may be null on this path.
		if(priceItemId != 0){
			return MaldivesInventory.GetItemCount(priceItemId);
		}

		// "C" is total cash, "G" is money and "B" is SCoin. Any other code returns 0.
		if(priceType.Equals("C")){
			return PCDataManager.instance.totalCash;
		}
		else if(priceType.Equals("G")){
			return PCDataManager.instance.money;
		}
		else if (priceType.Equals("B")) {
			return PCDataManager.instance.SCoin;
		}

		return 0L;
	}

	public static long GetMoney(bool isCash)
	{
		// Shortcut that covers only the cash and money balances.
		return isCash 
			? PCDataManager.instance.totalCash 
			: PCDataManager.instance.money;
	}
    
	[System.Obsolete("훈련 시스템 개편으로 사용하지 않습니다.")]
    public static string GetTitleString(this Coach coach) {
        string result = string.Empty;


        // Only the first trainable stat's category is used. An empty list yields "".
        if (coach.TrainableStats.Count > 0) {
            result = StringTable.Instance.GetStatCategory(coach.TrainableStats[0].Stats_ID);
        }

        return result;
    }

    public static string GetDisplayName(this InAppItemData item)
    {
        // Billing products show the purchased goods amount with group separators, e.g. 1200
        // becomes "1,200" in a culture that uses commas. Unknown products give "".
        if (item.isBill)
        {
            var data = MaldivesPurchase.Find(item.productID);
            return data != null ? data.GoodsAmount.ToString("n0") : string.Empty;
        }

        // For non-bill items productID must be numeric, or int.Parse throws FormatException.
        var shopData = GameItemTable.Instance.GetShopItemData(int.Parse(item.productID));

        return shopData != null 
            ? shopData.GetDisplayName()
            : string.Empty;
    }

	public static string GetDisplayName(this ShopItemData item){
		// Resolves the game item behind the shop entry by product ID. If none is found, the name
		// is empty.
		var testData = GameItemTable.Instance.FindItemByProductId(item.productID);

		if(testData == null){
			return string.Empty;
		}

		// Consumables get count-aware names from the private overload. Every other item shows its
		// plain localized name.
		if(testData is ConsumeItemData){
			return GetDisplayName(item, testData as ConsumeItemData);
		}
		else{
			return StringTable.Instance.GetItem(testData.nameID);
		}
	}

	private static string GetDisplayName(ShopItemData shopData, ConsumeItemData itemData)
	{

		switch(itemData.consumeType){
			case ConsumeType.SpecialPowerUp:
				// Special power-ups show only the formatted count, e.g. 1500 becomes "1,500".
				return shopData.itemCount.ToString("n0");
			case ConsumeType.Stamina:
				// For example, the localized name followed by " X 3" for a count of 3.
				return string.Format("{0} X {1}", StringTable.Instance.GetItem(itemData.nameID), shopData.itemCount);
			case ConsumeType.BorrowedMoney:
				// itemCount is read as minutes and integer-divided by 60, e.g. 150 gives 2,
				// followed by the literal hour suffix.
				int count = shopData.itemCount;
				return string.Format("{0} {1} 시간", StringTable.Instance.GetItem(itemData.nameID), (count/60));
			default:
				return StringTable.Instance.GetItem(itemData.nameID);
		}
	}

	/// <summary> 스탯이 최고 레벨인지,</summary>
	public static bool IsMaxLevel(this StatItem stat)
	{
		// Being at or above the per-stat maximum from CommonLogicFunc counts as max level.
		return stat.STAT_LEVEL >= CommonLogicFunc.GetMaxStatLevel(stat.STAT_ID);
	}

	public static TimeSpan GetRemainTime(this CoachStatus coach){
		// Negative once the end time has passed. It uses Constants.UTCNow, so useEndTime is
		// compared as UTC.
		return coach.useEndTime - Constants.UTCNow;
	}

	public static string GetStatsDisplayName(this List<TrainableStat> items)
	{
		var sb = new StringBuilder();

		// i is advanced as each item is read, so i == Count marks the last item and no trailing
		// separator is written. [A, B, C] gives "A, B, C", and an empty list gives "".
		for(int i=0; i<items.Count;){
			var item = items[i++];

			var str = StringTable.Instance.GetStatName(item.Stats_ID);

			sb.Append(str);

			if(i == items.Count){
				break;
			}
			sb.Append(", ");
		}

		return sb.ToString();
	}

	public static string GetRewardText(this RewardItem item, bool commonstring = true){
		// No color ID is passed, so the text is not wrapped. commonstring picks the "Common" or
		// "Attend" key prefix.
		return GetRewardText(item.ID, item.TYPE, item.VALUE, null, commonstring);
	}

	/// <summary>
	/// For example, rarity 3 gives "TCH_InappGUI_frm_GloveSlot_3".
	/// </summary>
	public static string GetBackSpriteName(this int _rarity){
		// 인앱 상점에 사용하는 Sprite 는 TCH_InappGUI_frm_GloveSlot_0 처럼
		// (<GUI 허가 타입 >)_(<장비>)_(<별등급>) 형태이므로 이 포멧으로 별에 따른 SpriteName 반환.
		return string.Format("TCH_InappGUI_frm_GloveSlot_{0}", _rarity);
	}

	public static ConsumeType GetConsumeType(int itemID){
		// The `as` cast yields null for a missing or non-consumable item, and both cases report
		// Stamina.
		var data = GameItemTable.Instance.GetItemData(itemID) as ConsumeItemData;

		if(data == null){
			return ConsumeType.Stamina;
		}
		return data.consumeType;
	}

	public static string GetRewardText(this CommonReward item, string color = "Popup_RewardConfrim_Label_Color", bool isAttendType = false){
		// The attend flag is inverted into commonString, and by default the text is wrapped in the
		// popup label color key.
		return GetRewardText(item._rewardID, item._rewardType, item._amount, color, !isAttendType);
	}

    public static string GetRewardText(this int id, string type, int value, string colorID = null, bool commonString = true){
		
		string text = string.Empty;

		// Selects one of two parallel key sets. For example, type "G" with commonString false
		// formats "Attend_RewardExpressWay_Gold".
		var typeString = commonString ? "Common" : "Attend";

		if(type == "I"){
			var itemData = GameItemTable.Instance.GetItemData(id);
			if(itemData == null){
				return string.Empty;
			}

			// Only Stamina, BreakTimeRage and TokenPowerUp consumables have text. Any other
			// consume type returns "" at once, before color wrapping.
			if(itemData.category == GameItemCategory.Consumption){
				string nameID = null;

				var consumeType = GetConsumeType(id);

				switch(consumeType){
					case ConsumeType.Stamina:
						nameID = string.Format("{0}_RewardExpressWay_Chocobar", typeString);
						break;
					case ConsumeType.BreakTimeRage:
						nameID = string.Format("{0}_RewardExpressWay_BreakTimeRage", typeString);
						break;
					case ConsumeType.TokenPowerUp:
						nameID = string.Format("{0}_RewardExpressWay_RankerMatchCharge", typeString);
						break;
					default:
						return string.Empty;
				}
				text = StringTable.Instance.Format(nameID, value);
			}
			else if(itemData.category == GameItemCategory.Costume){
				// In Attend mode the literal "1" stands where the localized item name goes.
				text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Costume", typeString), commonString ? StringTable.Instance.GetItem(itemData.nameID) : "1");
			}
			else{
				// Every category other than consumption and costume uses the gloves key.
				text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Gloves", typeString), commonString ? StringTable.Instance.GetItem(itemData.nameID) : "1");
			}

		}
		else if(type == "A"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Stamina", typeString), value);
		}
		else if(type == "H"){
			// Shows the localized name of the coach with this ID.
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Coach", typeString), StringTable.Instance.GetItem(TrainingManager.instance.GetCoach(id).Name));
		}
		else if(type == "T"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_GlovesTicket", typeString), value);
		}
		else if(type == "G"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Gold", typeString), value);
		}
		else if(type == "C"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_Diamond", typeString), value);
		}
		else if(type == "X"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_StatsPoint", typeString), value);
		}
		else if(type == "P"){
			// This placeholder stays when the gacha price map lacks the ID or its list is empty.
			text = "ERRPR";
			// GachaMail
			if(MonoSingleton<GameItemManager>.instance.GachaPrice != null && MonoSingleton<GameItemManager>.instance.GachaPrice.ContainsKey(id)){
				var list = MonoSingleton<GameItemManager>.instance.GachaPrice[id];
				if(list != null && list.Count > 0){
					var key = string.Format("{0}_RewardExpressWay_GachaMail", typeString);
					// Common mode passes the first price entry's goods name and the value. Attend
					// mode passes the value only.
					text = commonString ? StringTable.Instance.Format(key, MonoSingleton<GameItemManager>.instance.GetCommonGoodsName(list[0]), value) : StringTable.Instance.Format(key, value);
				}
			}
		}
		else if(type.Equals("COST")){
			text = StringTable.Instance.Format("Common_RewardExpressWay_GlovesCost", value);
		}
		else if(type == "Z"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_FriendsPoint", typeString), value);
		}
		else if(type == "K"){
			text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_SpiritGold", typeString), value);
		}
		else if(type == "W"){
			// Text is set only when the consume table has the ID. Otherwise it stays "" and may
			// still be color-wrapped.
			if(ConsumeItemTable.Items.ContainsKey(id))
			{
				text = StringTable.Instance.Format(string.Format("{0}_RewardExpressWay_GlovesSelect", typeString), StringTable.Instance.GetItem(ConsumeItemTable.Items[id].nameID), value);
			}
		}
		else if(type == "L"){
			// ID 17 uses the fixed AllStatsPlus key with no arguments. Every other ID is cast to
			// StatType.
			if(id == 17){
				text = StringTable.Instance.Format("Common_RewardExpressWay_AllStatsPlus");
			}
			else{
				var pStatLevel = GameManager.player.GetStat((StatType)id);
				// Shows the stat value gained, not the levels. For example, if level 4 maps to 10
				// and level 6 maps to 13, a value of 2 gives "+3" after the stat name.
				var min = (int)CommonLogicFunc.GetStatLevelToValue((StatType)id, pStatLevel, 0);
				var max = (int)CommonLogicFunc.GetStatLevelToValue((StatType)id, pStatLevel + value, 0);

				text = string.Format("{0} +{1}", StringTable.Instance.GetStatName((StatType)id), max - min);
			
			}
		}
		else{
			text = "[ERROR]";
		}

		// The finished text becomes the argument of the color format key.
		if(!string.IsNullOrEmpty(colorID)){
			return StringTable.Instance.Format(colorID, text);
		}
		else{
			return text;
		}
	}

	/// <summary>
	/// Uses the same type codes as GetRewardText but with fixed Popup keys and no prefix or color.
	/// COST, W, L and unknown codes give "[ERROR]".
	/// </summary>
	public static string GetRewardDesc(int id, string type, int value){
		if(type == "I"){
			var itemData = GameItemTable.Instance.GetItemData(id);
			if(itemData.category == GameItemCategory.Consumption){
				string nameID = null;

				var consumeType = GetConsumeType(id);

				switch(consumeType){
					case ConsumeType.Stamina:
						nameID = "Popup_RewardConfrim_Desc_Chocobar";
						break;
					case ConsumeType.BreakTimeRage:	
						nameID = "Popup_RewardConfrim_Desc_BreakTimeRage";
						break;
					case ConsumeType.TokenPowerUp:	
						nameID = "Popup_RewardConfrim_Desc_RankerMatchCharge";
						break;
					default:
						return string.Empty;
				}

				return StringTable.Instance.Format(nameID, value);
			}
			else if(itemData.category == GameItemCategory.Costume){
				return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Costume", StringTable.Instance.GetItem(itemData.nameID));
			}
			else{
				return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Gloves", StringTable.Instance.GetItem(itemData.nameID));
			}
		}
		else if(type == "A"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Stamina", value);
		}
		else if(type == "H"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Coach", StringTable.Instance.GetItem(TrainingManager.instance.GetCoach(id).Name));
		}
		else if(type == "T"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_GlovesTicket", value);
		}
		else if(type == "G"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Gold", value);
		}
		else if(type == "C"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_Diamond", value);
		}
		else if(type == "X"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_StatsPoint", value);
		}
		else if(type == "P"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_GachaMail", value);
		}
		else if(type == "Z"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_FriendsPoint", value);
		}
		else if(type == "K"){
			return StringTable.Instance.Format("Popup_RewardConfrim_Desc_SpiritGold", value);
		}
		else{
			return "[ERROR]";
		}
	}

	public static string GetRaritySpriteName(this GearItemData gearData){
		// For example, rarity 5 gives "TCH_CommonGUI_ico_GlovesStar_5".
		return string.Format("TCH_CommonGUI_ico_GlovesStar_{0}", gearData.rarity);
	}

	public static void SetStatSliderValue(this UISlider slider, float value)
	{
		if(slider == null){
			return;
		}

		slider.value = value;

		if(slider.foregroundWidget != null){
			// Hides the foreground when the value is zero or negative, so an empty bar draws
			// nothing.
			slider.foregroundWidget.gameObject.SetActive(value > 0);
		}
	}

	/// <summary>
	/// 썸네일 이미지 셋팅
	/// </summary>
	public static bool SetThumbnailImage(this MonoBehaviour go, UITexture thumbnail, ProfileBase profile)
	{
		var url = string.Empty;

		if(profile != null){
			 url = profile.ProfileImageUrl;

			//Friend가 아니면서 비공개인 유저일 경우
			if(!MaldivesFriend.IsExist(profile.MemberIdx) && !profile.IsVisibleProfileImg)
			{
				url = string.Empty;
			}
		}

		// A null profile or a cleared URL leads to the default thumbnail and a false result.
		return SetThumbnailImage(go, thumbnail, url);
	}

	public static bool SetThumbnailImage(this MonoBehaviour go, UITexture thumbnail, string url)
	{
		if(thumbnail == null){
			return false;
		}

		// An empty URL sets the default texture and returns false. True only means a download was
		// requested, with go passed to the download call.
		if(string.IsNullOrEmpty(url)){
			thumbnail.mainTexture = Constants.instance.defaultThumbnail;
			return false;
		}

		thumbnail.DownloadTextureEncrypt(go, url);

		return true;
	}

	public static void SetFlagImage(this UISprite sprite, string countryCode)
	{
		if(sprite == null){
			return;
		}

		// Missing or unknown codes fall back to the native unknown code, so the sprite name is
		// either a known country code or that fallback.
		if(string.IsNullOrEmpty(countryCode) || !CountryTable.Instance.Exists(countryCode)){
			countryCode = MaldivesNative.UnknownCountryCode;
		}

		// The sprite name is the country code itself. The aspect ratio then follows the widget
		// width.
		sprite.spriteName = countryCode;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		((UIBasicSprite)sprite).ResetAspectRatio(1f);
	}

	public static string GetCountryDisplayName(string countryCode)
	{
		string key = null;

		// Only an empty code maps to the unknown country. A non-empty unknown code is not checked
		// against CountryTable here, unlike SetFlagImage.
		if(string.IsNullOrEmpty(countryCode)){
			key = string.Format("Common_CountryCode_{0}", MaldivesNative.UnknownCountryCode);
		}
		else{
			key = string.Format("Common_CountryCode_{0}", countryCode);
		}

		return StringTable.Instance.GetItem(key);
	}

	public static void SetMatchResultGrade(this UISprite sprite, MatchResultGrade grade){

		if(sprite == null){
			return;
		}

		// The enum member name is appended to "Result_rank".
		sprite.spriteName = string.Format("Result_rank{0}", grade.ToString());
		sprite.ResetAspectRatio();
	}

	public static string GetExtraIncomeRemainTimeString(this TimeSpan t)
	{
		// Wraps the single-unit text from GetCommonRemainTimeString in the extra-income format.
		return StringTable.Instance.Format("Scene_Main_ExtraIncome_RemainTime", t.GetCommonRemainTimeString());
	}

	public static string GetCommonRemainTimeString(this TimeSpan t)
	{
		// Shows only the largest nonzero unit, e.g. 1 day 5 hours shows the day text with 1. Less
		// than a minute, including negative spans, shows the under-minute text.
		var result = string.Empty;

		// StringTable 값은 일/시/분 순서이지만, 큰 순서부터 노출해주세용
		if(t.Days > 0){
			result = StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
		}
		else if(t.Hours > 0){
			result = StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
		}
		else if(t.Minutes > 0){
			result = StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
		}
		else{
			result = StringTable.Instance.GetItem("ExtraIncome_Time_UnderMinute");
		}

		return result;
	}

	public static string GetShieldRemainTimeString(this TimeSpan t, string stringID){
		// Collects up to three unit texts, but only the first two reach the format, e.g. 2d 3h 10m
		// shows days and hours. Seconds count only when minutes are zero, and a zero or negative
		// span gives two empty strings.
		List<string> timeStrings = new List<string>();

		if(t.Days > 0){
			string str = StringTable.Instance.Format("Common_TimeExpressWay_Day", t.Days);
			timeStrings.Add(str);
		}

		if(t.Hours > 0){
			string str = StringTable.Instance.Format("Common_TimeExpressWay_Hour", t.Hours);
			timeStrings.Add(str);
		}

		if(t.Minutes > 0){
			string str = StringTable.Instance.Format("Common_TimeExpressWay_Minute", t.Minutes);
			timeStrings.Add(str);
		}else if(t.Seconds > 0){
			string str = StringTable.Instance.GetItem("ExtraIncome_Time_UnderMinute");
			timeStrings.Add(str);
		}

		// Pads the list so the format always receives two arguments.
		while(timeStrings.Count < 2) {
			timeStrings.Add(string.Empty);
		}

		return StringTable.Instance.Format(stringID, timeStrings[0], timeStrings[1]);
	}

	public static GainInitiative CalcGainInitiative(this Character boxer, Character firstAttack, Character firstHit)
	{
		// Compares by reference. Full means the boxer both attacked first and hit first.
		if(boxer == firstAttack){
			if(boxer == firstHit){
				return GainInitiative.Full;
			}else{
				return GainInitiative.Attack;
			}
		}else if(boxer == firstHit){
			return GainInitiative.Hit;
		}
		else{
			return GainInitiative.None;
		}
	}

	public static bool IsLogout(DateTime loginTime){
		// Logged out once the timeout minutes have passed since login, compared against UTC now.
		// For example, a 30-minute timeout and a login at 10:00 count as logged out after 10:30.
		var delayMinute = ConstantTable.Items[ConstantsType.GAMEBASIC_TIMEOUT_MIN];

		return loginTime.AddMinutes(delayMinute) < DateTime.UtcNow;
	}

	public static DateTime GetGachaDiscountExpireDate(this GachaPriceItem item)
	{
		// Matches on both GachaIdx and SalesCount and uses the first match. DateTime.MinValue
		// means no discount applies.
		var discount = MaldivesGacha.Instance.GachaDiscountList;

		if(discount == null){
			return DateTime.MinValue;
		}

		for(int i = 0; i < discount.Count; i++){
			if(item.GachaIdx == discount[i].GachaIdx && item.SalesCount == discount[i].SalesCount){
				return discount[i].DiscountExpireDate;
			}
		}

		return DateTime.MinValue;
	}

	public static bool IsStatLimitBreak(this StatItem stat){
		// Limit-break status depends on the player's current level.
		return CommonLogicFunc.IsStatLimitBreak(stat, PCDataManager.instance.level);
	}
	
	public static string GetCategoryName(eSortOrder order)
	{
		var id = string.Empty;

		switch(order)
		{
		// GLOVE_ALL and ARMOR_ALL share one key. An unlisted order leaves id empty, which leads to
		// the enum-name fallback.
		case eSortOrder.GLOVE_ALL: id = "Scene_EquipManage_AllType_Dropdownmenu"; break;
		case eSortOrder.GLOVE_MEGAPUNCH: id = "Scene_EquipManage_MagaPunchType_Dropdownmenu"; break;
		case eSortOrder.GLOVE_JAB: id = "Scene_EquipManage_JabType_Dropdownmenu"; break;
		case eSortOrder.GLOVE_HOOK: id = "Scene_EquipManage_HookType_Dropdownmenu"; break;
		case eSortOrder.GLOVE_UPPERCUT: id = "Scene_EquipManage_UppercutType_Dropdownmenu"; break;
		case eSortOrder.ARMOR_ALL: id = "Scene_EquipManage_AllType_Dropdownmenu"; break;
		case eSortOrder.ARMOR_HP: id = "Scene_EquipManage_HPType_Dropdownmenu"; break;
		case eSortOrder.ARMOR_DEF: id = "Scene_EquipManage_DefType_Dropdownmenu"; break;
		}

		// 혹시 몰라서 처리
		if(StringTable.Instance.IsExist(id))
			return StringTable.Instance.GetItem(id);
		else
			return order.ToString();
	}

	public static float Get(this GameAvgEvadeData data, AttackType type)
	{
		switch(type)
		{
			case AttackType.Jab: return data.JabAvgEvade;
			case AttackType.Hook: return data.HookAvgEvade;
			case AttackType.Uppercut: return data.UppercutAvgEvade;
		}

		// Any attack type other than Jab, Hook or Uppercut throws NotSupportedException.
		throw new System.NotSupportedException("invalid attack type");
	}
}
