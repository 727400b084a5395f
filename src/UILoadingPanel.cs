/*
 * Runs a loading screen with three visual states: an animated loading message, a touch-to-start
 * prompt, and hidden. A static last-progress value outlives any one panel, so a panel created
 * while loading restores the bar in Awake. Progress can be drawn directly, tweened with DOTween
 * from the last drawn value, or fed every frame from the resource downloader until its state
 * reaches Complete, after which the bar is cleared. Back input is consumed only while the touch
 * prompt is showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using DG.Tweening;
using Champion;
using Champion.Advertisement;
using MaldivesUnity;
using MaldivesUnity.Util;

public class UILoadingPanel : UIPanelActivity, IBackable
{
    public enum State
    {
        Default,
        Ready,
        Hide,
    }

    [SerializeField]
    private UILabel _progressText;
    [SerializeField]
    private UISlider _progressSlider;

    [SerializeField]
    private GameObject touchInput;

    [SerializeField]
    private UILabel _loadingText;

    [SerializeField]
    private string loadingTextFormat;
    [SerializeField]
    private int loadingTextCount;

    [SerializeField]
    private float loadingTextChangeTime;
    [SerializeField]
    private float loadingTextUpdateTime;

    /// <summary>
    /// Holds the single running progress tween. DeactiveUpdateProgress kills it before a new tween
    /// starts and when the bar is cleared.
    /// </summary>
    private Tweener updateTweener = null;


    /// <summary>
    /// The getter checks the slider's own active flag, not the hierarchy. The setter does nothing
    /// when no slider is assigned.
    /// </summary>
    private bool showProgress
    {
        get
        {
            return _progressSlider != null && _progressSlider.gameObject.activeSelf;
        }
        set
        {
            if (_progressSlider)
            {
                _progressSlider.gameObject.SetActive(value);
            }
        }
    }

    private string progressText
    {
        set
        {
            if (_progressText != null)
            {
                _progressText.text = value;
            }
        }
    }

    private float progressValue
    {
        set
        {
            if (_progressSlider != null)
            {
                // Out-of-range values are clamped, so 1.2 shows a full bar, while lastProgress
                // keeps the unclamped value.
                _progressSlider.value = Mathf.Clamp01(value);
            }
        }
    }

    private bool showLoading
    {
        set
        {
            if (_loadingText != null)
            {
                _loadingText.gameObject.SetActive(value);
            }
        }
    }

    private string loadingText
    {
        set
        {
            if (_loadingText != null)
            {
                _loadingText.text = value;
            }
        }
    }

    private bool showReady
    {
        get
        {
            return touchInput != null && touchInput.activeSelf;
        }
        set
        {
            if (touchInput != null)
            {
                touchInput.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Static, so it survives this component. Null means no progress is being shown.
    /// </summary>
    private static float? lastProgress;

    private void Awake()
    {
        // 로딩할때는 항상 ResourceLoader가 있다고 보장할 수 없기때문에 이곳에서 attatch한다.
        GameObjectUtils.AttatchObject<RefreshDynamicFontSize>(transform.parent, Resources.Load("Prefabs/UI/UIItems/RefreshDynamicFontSize") as GameObject);

        // If an earlier panel left progress behind, shows the loading text and redraws the bar at
        // that value. Otherwise it starts hidden with empty labels.
        if (lastProgress != null)
        {
            SetState(State.Default);
            DisplayProgressBar(lastProgress.Value);
        }
        else
        {
            loadingText = null;
            progressText = null;

            SetState(State.Hide);
        }
    }

    public void SetState(State state)
    {
        switch (state)
        {
            // Stopping before starting keeps repeated Default calls from running two text
            // animations at once.
            case State.Default:
                SoundManager.OnEnterLoading();
                showLoading = true;
                showProgress = false;
                showReady = false;

                StopCoroutine("UpdateLoadingText");
                StartCoroutine("UpdateLoadingText");
                break;
            case State.Ready:
                showLoading = false;
                showProgress = false;
                showReady = true;
                StopCoroutine("UpdateLoadingText");
                break;
            case State.Hide:
                showLoading = false;
                showProgress = false;
                showReady = false;
                StopCoroutine("UpdateLoadingText");
                break;
            default:
                break;
        }
    }

    public void OnReadyDone()
    {
        SetState(global::UILoadingPanel.State.Ready);
    }

    /// <summary>
    /// Passes the touch to GameManager when one is available, then hides everything.
    /// </summary>
    public void OnTouchStart()
    {
        if (GameManager.available)
        {
            GameManager.instance.OnTouchStart();
        }

        SetState(State.Hide);
    }

    /// <summary>
    /// Loops until SetState stops it. Every loadingTextUpdateTime seconds it redraws the message
    /// with a growing run of dots. Once the accumulated time reaches loadingTextChangeTime, it
    /// picks a new random message and resets the dots.
    /// </summary>
    IEnumerator UpdateLoadingText()
    {
        const int DotMaxCount = 4;

        string src = GetRandomLoadingText();
        float elapsedTime = 0.0f;

        WaitForSeconds delay = new WaitForSeconds( loadingTextUpdateTime );

        int dot = 0;

        while (true)
        {
            StringBuilder sb = new StringBuilder( src );
            if ( dot > 0 )
            {
                sb.Append('.', dot);
            }

            loadingText = sb.ToString();

            // The dot count cycles 0, 1, 2, 3, 0, so the suffix reads "", ".", "..", "..." and
            // then repeats.
            dot = ++dot % DotMaxCount;

            yield return delay;

            elapsedTime += loadingTextUpdateTime;

            // With an update time of 0.5 and a change time of 3, the message changes after six
            // ticks.
            if ( elapsedTime >= loadingTextChangeTime )
            {
                elapsedTime = 0;
                dot = 0;

                src = GetRandomLoadingText();
            }
        }
    }

    string GetRandomLoadingText()
    {
        // The int overload of Range excludes its maximum, so the number is 1 to loadingTextCount.
        // With a count of 5, the keys use 1 through 5.
        int rand = UnityEngine.Random.Range(0, loadingTextCount) + 1;
        string key = string.Format( loadingTextFormat, rand );
        return BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( key );    
    }

    public void UpdateProgress(float to, float duration)
    {
        DeactiveUpdateProgress();

        // A zero duration skips the tween and draws the value at once.
        if (duration == 0.0f)
        {
            DisplayProgressBar(to);
        }
        else
        {
            // The tween starts from the last drawn value, or from 0 if nothing has been drawn.
            // Each step redraws through DisplayProgressBar, and SetOptions(false) turns off
            // snapping to whole numbers.
            updateTweener =
                DOTween.To(
                    () =>
                    {
                        return lastProgress ?? 0.0f;
                    },
                    (x) =>
                    {
                        DisplayProgressBar(x);
                    },
                    to,
                    duration
                ).
                SetOptions(false);
        }
    }

    private void DeactiveUpdateProgress()
    {
        if (updateTweener != null)
        {
            updateTweener.Kill();
            updateTweener = null;
        }
    }

    public void DisplayProgressBar(string text, float progress)
    {
        showProgress = true;
        progressText = text;
        progressValue = progress;

        lastProgress = progress;
    }

    public void DisplayProgressBar(float progress)
    {
        // For example, 0.456 rounds to 46, which is passed to the "Scene_Title_Loading" format.
        int percentage = Mathf.RoundToInt( progress * 100.0f );
      
        string s = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Scene_Title_Loading", percentage);
        DisplayProgressBar(s, progress);
    }

    public void ClearProgressBar()
    {
        showProgress = false;
        // With lastProgress cleared, the next panel's Awake starts hidden.
        lastProgress = null;

        DeactiveUpdateProgress();
    }

    public void OnResourceDownloading()
    {
        SetState(State.Default);
        StartCoroutine("UpdateDownloadProgress");
    }

    IEnumerator UpdateDownloadProgress()
    {
        // 다운로드 스테이트가 시작될때까지 대기
        yield return new WaitUntil( () => MaldivesResources.DownloadProgress.curState != MaldivesResources.State.Standby );

        // The loop condition re-reads MaldivesResources.DownloadProgress on each pass, while the
        // values shown come from this reference.
        MaldivesResources.ResourceDownloadProgress download = MaldivesResources.DownloadProgress;

        do
        {
            // The bar shows the substate fraction, and the message shows the overall state counts.
            // For example, a value of 300 with a max of 600 gives a half-full bar.
            double val = download.substateProgressValue, max = download.substateProgressMax;
            float progress = Mathf.Clamp01((float)(val / max));
            var formatId = GetDowndloadSubstateString();
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(formatId, download.stateProgressValue, download.stateProgressMax);

            DisplayProgressBar(message, progress);
            // Redraws once per frame. The body runs at least once, even if the state is already
            // Complete.
            yield return null;
        }
        while ( MaldivesResources.DownloadProgress.curState != MaldivesResources.State.Complete );
        ClearProgressBar();
        yield break;
    }

    string GetDowndloadSubstateString()
    {
        switch (MaldivesResources.DownloadProgress.substate)
        {
            case MaldivesResources.ResourceDownloadProgress.SubState.NetworkDownload:
                return "TC_LOADING_DOWNLOAD";
            case MaldivesResources.ResourceDownloadProgress.SubState.Decompress:
                return "TC_LOADING_DECOMPRESS";
            case MaldivesResources.ResourceDownloadProgress.SubState.SaveFile:
                return "TC_LOADING_SAVEFILE";
            default:
                // A substate other than these three throws, which ends the download coroutine.
                throw new NotImplementedException();
        }
    }


    public bool Back()
    {
        // Returns false, meaning not handled, unless the touch prompt is showing. If it is, it
        // behaves like a touch.
        if (!showReady)
        {
            return false;
        }

        OnTouchStart();
        return true;
    }
}
