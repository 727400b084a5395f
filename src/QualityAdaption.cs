/*
 * Measures the frame rate on a camera object and turns it into a graphics quality choice. Update
 * feeds each frame's rate into a running mean. Every interval, a coroutine folds that mean into an
 * overall average, finalAverageFps, and then clears it. With useUnityQualitySetting, the coroutine
 * also steps Unity's quality level down or up against the two thresholds. It destroys the
 * component once the rate stays within the band or keeps reversing direction. ApplyQuality and the
 * alert handlers write the resulting tier into Options.quality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Marlboro.Xml;
using Marlboro.StringTable;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Camera))]
public class QualityAdaption : MonoBehaviour {

    [SerializeField]
    private bool useUnityQualitySetting = false;

    [SerializeField]
    private float lowerFpsThreshold = 25.0f;

    [SerializeField]
    private float upperFpsThreshold = 45.0f;

    [SerializeField]
    private float timeIntervalToAdaptQualitySettings = 1.0f;

    /// <summary>
    /// Counts the frames sampled in the current interval; the coroutines reset it to 0.
    /// </summary>
    private int numberOfDataPoints = 0;
    /// <summary>
    /// Goes up for each interval spent inside the threshold band and down for each quality change.
    /// </summary>
    private int stability = 0;
    private bool lastMovementWasDown = false;
    /// <summary>
    /// Counts direction changes. A first move down also counts, because lastMovementWasDown starts
    /// false.
    /// </summary>
    private int flickering = 0;
    private float lastInterval = 0;
    /// <summary>
    /// Extreme sentinels, so the first interval's value replaces both.
    /// </summary>
    private int minFps = int.MaxValue;
    private int maxFps = int.MinValue;
    private float sumAverageFps = 0;
    private int averageCount = 0;

    private Action onAlertClickedEvent = null;

    public float currentAverageFps { get; private set; }
    public float finalAverageFps { get; private set; }

    // Use this for initialization
    void Start() {
        Reset();
        StartCoroutine(useUnityQualitySetting ? RealtimeAdaptQuality() : AdaptQuality());
    }

    // Update is called once per frame
    void Update() {
        // On the first frame lastInterval is 0, so the first sample is the reciprocal of the time
        // since startup.
        UpdateCumulativeAverageFPS(1.0f / (Time.realtimeSinceStartup - lastInterval));
        lastInterval = Time.realtimeSinceStartup;
    }

    private void Reset() {
        minFps = int.MaxValue;
        maxFps = int.MinValue;
        sumAverageFps = 0.0f;
        averageCount = 0;

        finalAverageFps = 0.0f;
    }

    private void UpdateCumulativeAverageFPS(float newFps) {
        ++numberOfDataPoints;
        // Incremental mean: with a mean of 30 over 2 frames and a new sample of 60, n becomes 3
        // and the mean becomes 30 + 30/3 = 40.
        currentAverageFps +=
            ((newFps - currentAverageFps) / (float)numberOfDataPoints);
    }

    private IEnumerator AdaptQuality() {
        while (true) {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < startTime + timeIntervalToAdaptQualitySettings) {
                yield return null;
            }

            // Ends the coroutine before the pre-increment below could overflow the int count.
            if (averageCount >= int.MaxValue - 1)
                yield break;
            minFps = Mathf.Min((int)currentAverageFps, minFps);
            maxFps = Mathf.Max((int)currentAverageFps, maxFps);
            sumAverageFps += (float)currentAverageFps;
            // Averages the interval means, not the frames, so intervals of 30 and 50 give 40
            // regardless of how many frames each had.
            finalAverageFps = (float)sumAverageFps / (float)++averageCount;

            numberOfDataPoints = 0;
            currentAverageFps = 0;
        }
    }

    private IEnumerator RealtimeAdaptQuality() {
        while (true) {
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < startTime + timeIntervalToAdaptQualitySettings) {
                yield return null;
            }

            // Three alternating moves (down, up, down) raise flickering to 3 and end adaptation.
            // Only the down branch checks this limit.
            if (currentAverageFps < lowerFpsThreshold) {
                QualitySettings.DecreaseLevel();
                --stability;
                if (!lastMovementWasDown)
                    ++flickering;
                lastMovementWasDown = true;
                if (flickering > 1)
                    Destroy(this);
            }
            else if (currentAverageFps > upperFpsThreshold) {
                QualitySettings.IncreaseLevel();
                --stability;
                if (lastMovementWasDown)
                    ++flickering;
                lastMovementWasDown = false;
            }
            else
                ++stability;
            // Needs a net of four more steady intervals than quality changes.
            if (stability > 3)
                Destroy(this);

            minFps = Mathf.Min((int)currentAverageFps, minFps);
            maxFps = Mathf.Max((int)currentAverageFps, maxFps);
            sumAverageFps += (float)currentAverageFps;
            finalAverageFps = (float)sumAverageFps / (float)++averageCount;

            numberOfDataPoints = 0;
            currentAverageFps = 0;
        }
    }

    /// <summary>
    /// These handlers are removed in OnDisable, so a disabled or destroyed component stops
    /// receiving alert events.
    /// </summary>
    private void OnEnable() {
        EtceteraAndroidManager.alertButtonClickedEvent += OnAlertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent += OnAlertCancelledEvent;
    }

    private void OnDisable() {
        EtceteraAndroidManager.alertButtonClickedEvent -= OnAlertButtonClickedEvent;
        EtceteraAndroidManager.alertCancelledEvent -= OnAlertCancelledEvent;
    }

    public void ShowAlert(Action onClickedEvent) {
        EtceteraAndroid.showAlert(
            StringTable.Instance.GetItem("Popup_GraphicQualityTestEnd_Title"),
            GetDescQuality(),
            StringTable.Instance.GetItem("Common_Butten_Yes"),
            StringTable.Instance.GetItem("Common_Butten_No")
        );
        // Both alert handlers invoke this callback once the user answers or dismisses the dialog.
        onAlertClickedEvent = onClickedEvent;
    }

    private void OnAlertButtonClickedEvent(string positiveButton) {
        // An empty reply or the localized "No" label forces High. Any other button leaves
        // Options.quality as it was, so a caller that wants the measured tier applied must call
        // ApplyQuality itself.
        if (string.IsNullOrEmpty(positiveButton) || positiveButton.Equals(StringTable.Instance.GetItem("Common_Butten_No"))) {
            SetQuality((int)OptionPopup.QualityType.High);
        }

        if (onAlertClickedEvent != null) {
            onAlertClickedEvent();
        }
    }

    private void OnAlertCancelledEvent() {
        SetQuality((int)OptionPopup.QualityType.High);

        if (onAlertClickedEvent != null) {
            onAlertClickedEvent();
        }
    }

    private string GetDescQuality() {
        // Uses the same cutoffs as ApplyQuality, so the text names the tier that would be applied.
        // With the default 25 and 45, 30 fps reads as Middle.
        if (finalAverageFps >= upperFpsThreshold) {
            return StringTable.Instance.Format("Popup_GraphicQualityTestEnd_Desc", StringTable.Instance.GetItem("Scene_OptionPopup_GraphicQualityOption_High"));
        }
        else if (finalAverageFps >= lowerFpsThreshold) {
            return StringTable.Instance.Format("Popup_GraphicQualityTestEnd_Desc", StringTable.Instance.GetItem("Scene_OptionPopup_GraphicQualityOption_Middle"));
        }
        else {
            return StringTable.Instance.Format("Popup_GraphicQualityTestEnd_Desc", StringTable.Instance.GetItem("Scene_OptionPopup_GraphicQualityOption_Low"));
        }
    }

    public void ApplyQuality() {
        // At or above the upper threshold gives High, at or above the lower gives Middle, and
        // anything below that gives Low.
        if (finalAverageFps >= upperFpsThreshold) {
            SetQuality((int)OptionPopup.QualityType.High);
        }
        else if (finalAverageFps >= lowerFpsThreshold) {
            SetQuality((int)OptionPopup.QualityType.Middle);
        }
        else {
            SetQuality((int)OptionPopup.QualityType.Low);
        }
    }

    private void SetQuality(int selectedIdx) {
        Options.quality = selectedIdx;
    }
}
