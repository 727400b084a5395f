/*
 * Shows one timed in-game event as a badge. Init stores the event and its expiry callback and
 * starts an encrypted icon download. The download callback starts the countdown coroutine whether
 * or not the download succeeds. The coroutine rewrites the remaining-time label and calls the
 * expiry callback once the event has expired. Press and release show and hide a tooltip with the
 * event text, and disabling the object stops the countdown and clears its handle so it can start
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Marlboro;
using Marlboro.Event;
using Marlboro.StringTable;
using UnityEngine;

public class UIGameEventSlot : MonoBehaviour
{
  [SerializeField]
  private UITexture _icon;
  [SerializeField]
  private UILabel _time;
  private InGameEventInfo _eventInfo;
  private Coroutine _remainTimer;
  private UIGameEventSlot.onCallFunc _finishFunction;
  private float _refreshTime = 1f;

  public InGameEventInfo Data
  {
    get
    {
      return this._eventInfo;
    }
  }

  public void Init(InGameEventInfo info, UIGameEventSlot.onCallFunc expireAction)
  {
    this._eventInfo = info;
    this._finishFunction = expireAction;
    this._refreshTime = MonoSingleton<Constants>.instance._gameEventRefreshTime;
    this.SetUIData();
  }

  /// <summary>
  /// The handle check keeps a second call from starting a parallel countdown while one is running.
  /// </summary>
  public void OnRemainTimerStart()
  {
    if (this._remainTimer != null)
      return;
    this._remainTimer = this.StartCoroutine("OnUpdateTimer");
  }

  private void OnDisable()
  {
    if (this._remainTimer == null)
      return;
    this.StopCoroutine("OnUpdateTimer");
    this._remainTimer = (Coroutine) null;
  }

  private void SetUIData()
  {
    if (this._eventInfo == null || (UnityEngine.Object) this._icon == (UnityEngine.Object) null)
      return;
    if (string.IsNullOrEmpty(this._eventInfo.EventImageUrl))
    {
      this.OnRemainTimerStart();
      return;
    }
    TextureExtensions.DownloadTextureEncrypt(this._icon, (MonoBehaviour) this, this._eventInfo.EventImageUrl, new TextureDownloader.OnActionResult(this.OnTextureComplete));
  }

  public void OnTextureComplete(MaldivesUnity.MaldivesResult result, UnityEngine.Texture2D downloadedTexture)
  {
    this.OnRemainTimerStart();
    // The timer starts before the success check, so a failed icon download still gets a live
    // countdown.
    if (!result.isSuccess)
      return;
    this._icon.mainTexture.wrapMode = TextureWrapMode.Clamp;
  }

  public void OnSlotPress()
  {
    if (this._eventInfo == null)
      return;
    TimeSpan remainTime = MaldivesEventExtention.GetRemainTime(this._eventInfo);
    UIEventToolTip.OnTooltipStart(this.gameObject, this._eventInfo.EventDesc, remainTime);
  }

  public void OnSlotRelease()
  {
    UIEventToolTip.OnTooltipEnd();
  }

  private IEnumerator OnUpdateTimer()
  {
    if (this._eventInfo == null)
      yield return (object) null;
    while (true)
    {
      if (MaldivesEventExtention.IsExpired(this.Data))
      {
        if (this._finishFunction != null)
          this._finishFunction(this.Data);
        yield return (object) null;
      }
      TimeSpan time = MaldivesEventExtention.GetRemainTime(this._eventInfo);
      if ((UnityEngine.Object) this._time != (UnityEngine.Object) null)
        this._time.text = StringTableExtension.GetDoubleRemainTimeString(StringTable.Instance, time);
      // Above one hour the wait is the remaining seconds modulo 60, e.g. 3725.4 seconds left gives
      // 3725.4 % 60 = 5.4 seconds; at or under an hour the label refreshes every second.
      float refreshTime = time.TotalSeconds > 3600.0 ? (float) time.TotalSeconds % 60f : 1f;
      yield return (object) new WaitForSeconds(refreshTime);
    }
  }

  public delegate void onCallFunc(InGameEventInfo eventInfo);
}
