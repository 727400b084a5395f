/*
 * Decides when to show sale and package popups and queues them as serial popup tasks. Init loads
 * the static state from the login Intent: popup definitions, login-time popups and per-user hide
 * status. Match-result, receipt and CRM server replies later replace it. The request methods apply
 * shared gates (review build, tutorial progress, hide period) and resolve a server status entry to
 * its definition by IapProductId and IapProductNo. AddPopupTask then picks the concrete popup
 * class by popup type. Init must run before the other methods, since their lookups read
 * _unexpectedPopupDataList directly.
 */
using System.Collections.Generic;
using Marlboro.UnexpectedPopupTerms;
using Marlboro.WorldMap;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Tutorial;
using Pelvedex.Store.Logic;
using UnityEngine;
using MaldivesUnity.LitJson;
using NorveVan;

public class UnexpectedPopupService
{
    /// <summary>
    /// Popup definitions from the login data; every status entry is resolved against this list, so
    /// entries with no matching product are skipped.
    /// </summary>
    private static List<UnexpectedPopupData> _unexpectedPopupDataList;
    /// <summary>
    /// Per-user status whose HideDatetime marks how long a popup type stays hidden. Each server
    /// reply replaces it as a whole, and a reply that lacks the key sets it to null, which turns
    /// the hide check off.
    /// </summary>
    private static List<UnexpectedPopupStatus> _statusList;
    /// <summary>
    /// Popups to show once after login; consumed and cleared by RequestLogin.
    /// </summary>
    private static List<ShowUnexpectedPopupStatus> _loginStatusList;
    /// <summary>
    /// Popups from the last match result; consumed and cleared by RequestMatchResult.
    /// </summary>
    private static List<ShowUnexpectedPopupStatus> _matchResultStatusList;

    public static void Init(Intent it)
    {
        // The casts expect the Intent to hold lists of exactly these types under these keys; a
        // differently typed entry makes the cast throw.
        _unexpectedPopupDataList = (List<Marlboro.UnexpectedPopupTerms.UnexpectedPopupData>)it["UNEXPECTEDPOPUP_DATA_LIST"];
        _loginStatusList = (List<ShowUnexpectedPopupStatus>)it["SHOW_UNEXPECTEDPOPUP_STATUS"];
        _statusList = (List<UnexpectedPopupStatus>)it["USER_UNEXPECTEDPOPUP_STATUS"];
    }

    /// <summary>
    /// Both lists are overwritten, not merged: a match reply without a key clears that list, so
    /// popups from an earlier match are not shown again.
    /// </summary>
    public static void SetStatusOnMatchResult(MaldivesUnity.LitJson.JsonData json)
    {
        if (json.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
        {
            _matchResultStatusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(json["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
        }
        else
        {
            _matchResultStatusList = null;
        }
        if (json.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
        {
            _statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(json["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
        }
        else
        {
            _statusList = null;
        }
    }
    /// <summary>
    /// Only the hide status changes on receipt validation; a reply without
    /// USER_UNEXPECTEDPOPUP_STATUS clears it.
    /// </summary>
    public static void SetStatusOnValidateReceipt(MaldivesUnity.LitJson.JsonData json)
    {
        if (json.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
        {
            _statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(json["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
        }
        else
        {
            _statusList = null;
        }
    }
    /// <summary>
    /// Shows at most one login popup: the first status entry whose product has a definition is
    /// queued to open immediately, and the method returns true if one was queued.
    /// </summary>
    public static bool RequestLogin()
    {
        // These early returns leave _loginStatusList intact, so a later call, once the tutorial is
        // cleared, can still show the login popup.
        if (NorveVanHelper.IsReveiwVersion)
        {
            return false;
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return false;
            }
        }

        bool result = false;

        if (_loginStatusList != null)
        {
            for (int i = 0; i < _loginStatusList.Count; i++)
            {
                // Entries whose IapProductId and IapProductNo match no definition are skipped
                // rather than ending the search.
                UnexpectedPopupData data = _unexpectedPopupDataList.Find(x => x.IapProductId == _loginStatusList[i].IapProductId && x.IapProductNo == _loginStatusList[i].IapProductNo);
                if (data == null)
                {
                    continue;
                }

                if (data.UnexpectedPopup == UnexpectedPopupType.SaleFirstPurchasePackageAfterTopRanker)
                {
                    int targetPrice = 0;
                    int.TryParse(data.Value, out targetPrice);
                    if (PCDataManager.instance.totalPriceKRW > targetPrice)
                    {
                    }
                }

                AddPopupTask(_loginStatusList[i], new ImmediateTrigger());
                result = true;
                break;
            }
        }
        // Cleared whenever the gates pass, even if nothing matched, so login popups are offered
        // only once per Init.
        _loginStatusList = null;
        return result;
    }
    /// <summary>
    /// Queues every match-result popup on the caller's trigger, unlike RequestLogin, which queues
    /// only one; returns true if the list had any entry. Entries without a definition are dropped
    /// inside AddPopupTask but still count toward the result.
    /// </summary>
    public static bool RequestMatchResult(SerailTaskTrigger trigger)
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return false;
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return false;
            }
        }

        bool result = false;
        if (_matchResultStatusList != null)
        {
            for (int i = 0; i < _matchResultStatusList.Count; i++)
            {
                AddPopupTask(_matchResultStatusList[i], trigger);
                result = true;
            }
        }
        _matchResultStatusList = null;
        return result;

    }

    /// <summary>
    /// Queues the costume sale popup directly, without the server round trip or the purchase and
    /// hide checks of RequestOpenCostumeShop; any failing tutorial gate skips it.
    /// </summary>
    public static void ShowCostumeShop()
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return;
        }

        if (TutorialManager.available == true)
        {
            // Blocks while a tutorial is running or another one is reserved, meaning
            // reservationTutorial is non-empty.
            if (TutorialManager.instance.isTutorial || string.IsNullOrEmpty(TutorialManager.instance.reservationTutorial) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(Marlboro.Tutorial.TutorialID.CostumeShopPopupShow) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return;
            }
        }

        // Only the first SaleCostume definition is used; without one, nothing is shown.
        UnexpectedPopupData data = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.SaleCostume);
        if (data == null)
        {
            return;
        }

        AddPopupTask(data, new ImmediateTrigger(), false);
    }

    //새로운 코스튬샵 요청에 대한 버튼 활성화 여부
    public static bool IsShowCostumeShopButton()
    {
        // Repeats the gates of RequestOpenCostumeShop up to its purchase check, so the button
        // shows only when the costume product has never been bought (purchase count 0). The hide
        // period and the server are not consulted.
        if (NorveVanHelper.IsReveiwVersion)
        {
            return false;
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.isTutorial || string.IsNullOrEmpty(TutorialManager.instance.reservationTutorial) == false)
            {
                return false;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(Marlboro.Tutorial.TutorialID.CostumeShopPopupShow) == false)
            {
                return false;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return false;
            }
        }

        UnexpectedPopupData data = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.SaleCostume);
        if (data == null)
        {
            return false;
        }

        int iapCount = GameItemManager.instance.GetInappPurchaseCount(data.IapProductId, data.IapProductNo);
        return iapCount == 0;
    }

    /// <summary>
    /// Asks the server whether to show the costume sale popup after the local gates pass: review
    /// build, tutorials, an earlier purchase of the product and a running hide period.
    /// </summary>
    public static void RequestOpenCostumeShop()
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return;
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.isTutorial || string.IsNullOrEmpty(TutorialManager.instance.reservationTutorial) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(Marlboro.Tutorial.TutorialID.CostumeShopPopupShow) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return;
            }
        }

        UnexpectedPopupData data = _unexpectedPopupDataList.Find(curr => curr.UnexpectedPopup == UnexpectedPopupType.SaleCostume);
        if (data == null)
        {
            return;
        }

        //구매한 경우
        int iapCount = GameItemManager.instance.GetInappPurchaseCount(data.IapProductId, data.IapProductNo);
        if (iapCount > 0)
        {
            return;
        }

        if(_statusList != null)
        {
            UnexpectedPopupStatus status = _statusList.Find(curr => curr.PopupType == UnexpectedPopupType.SaleCostume);
            UnexpectedPopupData popupData = _unexpectedPopupDataList.Find(obj => obj.UnexpectedPopup == UnexpectedPopupType.SaleCostume);
            // A popup stays hidden while HideDatetime is at or after the current UTC time; e.g. a
            // HideDatetime one hour ahead suppresses the request for that hour. The check needs
            // both a status and a definition for the type.
            if (popupData != null && status != null && status.HideDatetime >= CommonUtil.UTCNow)
            {
                //숨겨진 팝업일시
                return;
            }
        }


        JsonData input = new JsonData();
        input["UNEXPECTED_POPUP_TYPE"] = (int)UnexpectedPopupType.SaleCostume;
        // The reply callback runs later; on failure neither popups nor hide status change.
        MaldivesUnityController.Instance.SendPacket("UnexpectedPopup/RequestCRMShowPopup", input, (crm_result, req, ack) =>
        {
            if (crm_result.isSuccess == true)
            {
                //팝업 추가
                if (ack.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
                {
                    List<ShowUnexpectedPopupStatus> statusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(ack["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
                    if (statusList.Count > 0)
                    {
                        // Random.Range with int bounds excludes the upper bound, so with 3 entries
                        // it picks index 0, 1 or 2, and at most one popup is queued.
                        int rndValue = UnityEngine.Random.Range(0, statusList.Count);
                        // False skips the discount guide step, so a package type opens its own
                        // popup directly.
                        AddPopupTask(statusList[rndValue], new ImmediateTrigger(), false);
                    }
                }

                //히든 기간 저장
                if (ack.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
                {
                    // Replaced only on success; a successful reply without the key clears the hide
                    // status.
                    _statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(ack["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
                }
                else
                {
                    _statusList = null;
                }
            }
        });
    }

    /// <summary>
    /// Same flow as RequestOpenCostumeShop for the glove sale. It waits for the CostumeOpenGuide
    /// tutorial rather than CostumeShopPopupShow, skips the earlier-purchase check and queues the
    /// chosen popup with the default guide step.
    /// </summary>
    public static void RequestOpenGloveShop()
    {
        if (NorveVanHelper.IsReveiwVersion)
        {
            return;
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.isTutorial || string.IsNullOrEmpty(TutorialManager.instance.reservationTutorial) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CostumeOpenGuide) == false)
            {
                return;
            }
        }

        if (TutorialManager.available == true)
        {
            if (TutorialManager.instance.IsTutorialClear(TutorialID.CharLobby) == false)
            {
                return;
            }
        }

        if (_statusList != null)
        {
            UnexpectedPopupStatus status = _statusList.Find(curr => curr.PopupType == UnexpectedPopupType.SaleGlove);
            UnexpectedPopupData popupData = _unexpectedPopupDataList.Find(obj => obj.UnexpectedPopup == UnexpectedPopupType.SaleGlove);
            // If no SaleGlove definition exists, the hide check is skipped and the server is still
            // asked.
            if (popupData != null && status != null && status.HideDatetime >= CommonUtil.UTCNow)
            {
                //숨겨진 팝업일시
                return;
            }
        }


        JsonData input = new JsonData();
        input["UNEXPECTED_POPUP_TYPE"] = (int)UnexpectedPopupType.SaleGlove;
        MaldivesUnityController.Instance.SendPacket("UnexpectedPopup/RequestCRMShowPopup", input, (crm_result, req, ack) =>
        {
            if (crm_result.isSuccess == true)
            {
                //팝업 추가
                if (ack.ContainsKey("SHOW_UNEXPECTEDPOPUP_STATUS"))
                {
                    List<ShowUnexpectedPopupStatus> statusList = JsonMapper.ToObject<List<ShowUnexpectedPopupStatus>>(ack["SHOW_UNEXPECTEDPOPUP_STATUS"].ToJson());
                    if (statusList.Count > 0)
                    {
                        int rndValue = UnityEngine.Random.Range(0, statusList.Count);
                        // With the default guide step, a SaleGlove entry opens
                        // DiscountPackageGuidPopup with its reason rather than
                        // SpecialPackagePopup.
                        AddPopupTask(statusList[rndValue], new ImmediateTrigger());
                    }
                }

                //히든 기간 저장
                if (ack.ContainsKey("USER_UNEXPECTEDPOPUP_STATUS"))
                {
                    _statusList = JsonMapper.ToObject<List<UnexpectedPopupStatus>>(ack["USER_UNEXPECTEDPOPUP_STATUS"].ToJson());
                }
                else
                {
                    _statusList = null;
                }
            }
        });
    }

    /// <summary>
    /// Resolves a server status entry to its definition by matching both IapProductId and
    /// IapProductNo; a null entry or no match queues nothing.
    /// </summary>
    private static void AddPopupTask(ShowUnexpectedPopupStatus data, SerailTaskTrigger trigger, bool askPackageGuidPopup = true)
    {
        if (data == null)
        {
            return;
        }

        UnexpectedPopupData popupData = _unexpectedPopupDataList.Find(obj => obj.IapProductId == data.IapProductId && obj.IapProductNo == data.IapProductNo);
        if (popupData == null)
        {
            return;
        }

        AddPopupTask(popupData, trigger, askPackageGuidPopup);
    }

    /// <summary>
    /// Chooses and opens the popup for a definition's type on the given trigger. For most package
    /// types, askPackageGuidPopup picks between the shared DiscountPackageGuidPopup and the type's
    /// own popup; types not listed in the switch open nothing.
    /// </summary>
    private static void AddPopupTask(UnexpectedPopupData data, SerailTaskTrigger trigger, bool askPackageGuidPopup = true)
    {
        if (data == null)
        {
            return;
        }

        switch (data.UnexpectedPopup)
        {
            case UnexpectedPopupType.SaleEvent:
                {
                    //이벤트 예고 팝업
                    if (data.Value.StartsWith(SaleEventPopupData.PrefixKey))
                    {
                        // Substring(3) drops the first three characters of Value before the
                        // lookup, and the stage comes from GetMapStageWith using the detail's
                        // planet, continent and detail indexes.
                        PlanetDetailData detailData = MonoSingleton<WorldMapManager>.instance.GetPlanetContinentDetailData(data.Value.Substring(3), 0);
                        if(detailData != null)
                        {
                            BaseMapStageData stageData = MonoSingleton<WorldMapManager>.instance.GetMapStageWith(detailData.PlanetContent, detailData.ContinentIndex, detailData.DetailIndex);
                            if(stageData != null)
                            {
                                SaleEventPopupData.OpenPopup(trigger, stageData, data);
                            }
                        }
                    }
                    else
                    {
                        PlanetDetailData detailData = MonoSingleton<WorldMapManager>.instance.GetPlanetContinentDetailData(data.Value, 0);
                        if (detailData != null)
                        {
                            // Here the detail is stored on tiraShopData first, and that shop data
                            // then supplies the stage, so this path changes tiraShopData as a side
                            // effect.
                            MonoSingleton<WorldMapManager>.instance.tiraShopData.SetPlanetDetaildata(detailData);
                            BaseMapStageData stageData = MonoSingleton<WorldMapManager>.instance.tiraShopData.GetMapStageData();
                            if(stageData != null)
                            {
                                SaleEventPopupData.OpenPopup(trigger, stageData, data);
                            }
                        }

                    }
                }
                break;
            case UnexpectedPopupType.SaleFirstTimeSevenDays:
                {
                    //7일추월 상품
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data);
                    }
                    else
                    {
                        SevenDaysPackagePopup.OpenPopup(trigger, data);
                    }

                }
                break;
            case UnexpectedPopupType.SaleFirstPurchasePackage:
            // Both first-purchase types share one popup.
            case UnexpectedPopupType.SaleFirstPurchasePackageAfterTopRanker:
                {
                    //첫구매 상품
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data);
                    }
                    else
                    {
                        FirstPurchasePackagePopup.OpenPopup(trigger, data);
                    }
                }
                break;
            case UnexpectedPopupType.SalePremier:
                {
                    //프리미엄
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data);
                    }
                    else
                    {
                        PremierPackagePopup.OpenPopup(trigger, data);
                    }
                }
                break;
            // Costume and first-event popups ignore askPackageGuidPopup.
            case UnexpectedPopupType.SaleCostume:
                {
                    //코스튬 이벤트 예고
                    SaleCustomEventPopup.OpenPopup(trigger, data);
                }
                break;
            case UnexpectedPopupType.SaleFirstEvent:
                {
                    //첫 접속 이벤트
                    SaleFirstEventPopup.OpenPopup(trigger, data);
                }
                break;
            case UnexpectedPopupType.SaleFirstPurchaseChat:
                {
                    //채팅 패키지
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data);
                    }
                    else
                    {
                        ChatPackagePopup.OpenPopup(trigger, data);
                    }
                }
                break;
            case UnexpectedPopupType.SaleFirstPurchaseSketch:
                {
                    //스케치 패키지
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data);
                    }
                    else
                    {
                        SketchPackagePopup.OpenPopup(trigger, data);
                    }
                }
                break;
            case UnexpectedPopupType.SaleGlove:
                {
                    //특별 패키지 스코어
                    GloveShopReason reason = EnumExtension.GetEnum<GloveShopReason>(data.Value, GloveShopReason.Score);

                    //스코어 250만 or 스테이지 60일때
                    if (askPackageGuidPopup)
                    {
                        DiscountPackageGuidPopup.OpenPopup(trigger, data, reason);
                    }
                    else
                    {
                        // Login, Score and Stage all open SpecialPackagePopup; any other reason
                        // falls back to the guide popup without a reason.
                        switch (reason)
                        {
                            case GloveShopReason.Login:
                                SpecialPackagePopup.OpenPopup(trigger, data);
                                break;
                            case GloveShopReason.Score:
                                {
                                    SpecialPackagePopup.OpenPopup(trigger, data);
                                }
                                break;
                            case GloveShopReason.Stage:
                                {
                                    SpecialPackagePopup.OpenPopup(trigger, data);
                                }
                                break;
                            default:
                                DiscountPackageGuidPopup.OpenPopup(trigger, data);
                                break;
                        }
                    }
                }
                break;
            // Always the guide popup with reason Score, whatever askPackageGuidPopup says.
            case UnexpectedPopupType.SaleAbave1000:
                {
                    //인기 만점 이벤트
                    DiscountPackageGuidPopup.OpenPopup(trigger, data, GloveShopReason.Score);
                }
                break;
            case UnexpectedPopupType.SaleFirstEffect:
                {
                    //첫 접속 이페트
                    SaleFirstEventReinForcePopup.OpenPopup(trigger, data);
                }
                break;
        }
    }
}
