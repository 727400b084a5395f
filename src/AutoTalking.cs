/*
 * Types a text into a UILabel one character at a time, paging when the label fills. Play copies
 * the text, and PreCalculated measures it against the width limit, inserting line breaks and
 * dropping spaces at line starts. Play then starts the OnAutoTalking coroutine, which appends one
 * character or one whole bracket tag per step with a real-time delay. When a newline arrives while
 * the label is at its line capacity, the coroutine raises the wait callback and halts until Skip
 * is called, then clears the label. Pause, Resume, Skip and Stop steer the running coroutine
 * through shared flags, and a looping typing sound follows the typing state.
 */
using UnityEngine;
using System.Collections;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using System.Text;

public class AutoTalking : MonoBehaviour
{
    [SerializeField]
    protected UILabel _targetLabel;
    [SerializeField]
    private UIWidget _container;
    [SerializeField]
    protected float _talkingSec = 0.1f;

    protected string _fullText;
    protected char[] _fullCharArray;
    protected int _currentIndex;
    protected int _cachedMaxWidth;
    protected StringBuilder _builder;

    protected System.Action _onEndAutoTalking;
    protected System.Action _onWaitNextSpeech;

    /// <summary>
    /// Width limit for wrapping: the container's width when one is assigned, otherwise the label
    /// width cached by Play before any resizing.
    /// </summary>
    protected int widthMax
    {
        get { return _container != null ? _container.width : _cachedMaxWidth; }
    }

    protected string baseColor;

    public void ChangeLabelTarget(UILabel changeTarget)
    {
        _targetLabel = changeTarget;
    }

    public bool isPlaying
    {
        get;
        private set;
    }
    public bool paused
    {
        get;
        private set;
    }

    public void SetText(string text)
    {
        _fullText = text;
    }

    public void SetWaitNextSpeechCallback(System.Action nextCallback)
    {
        _onWaitNextSpeech = nextCallback;
    }

    /// <summary>
    /// Returns the leading bracket tag of the guide text color string, such as the whole of
    /// "[ffcc00]" from "[ffcc00]Hello"; text that is empty or does not start with '[' gives an
    /// empty string.
    /// </summary>
    private string GetBaseColor()
    {
        int i = 0;
        char[] GuideTextColorCode = StringTable.Instance.Format("Tutorial_GuideText_BaseColor", string.Empty).ToCharArray();

        if (GuideTextColorCode != null && GuideTextColorCode.Length > 0 && !GuideTextColorCode[0].Equals('['))
            return string.Empty;

        // The loop is reached only when index 0 holds '[', so it returns on its first pass.
        while (GuideTextColorCode.Length > i)
        {
            if (GuideTextColorCode[i].Equals('['))
            {
                string token = string.Empty;
                while (!GuideTextColorCode[i].Equals(']'))
                {
                    token += GuideTextColorCode[i++];
                }
                token += "]";

                return token;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Wraps the text ahead of time by typing it invisibly into the label and measuring after each
    /// step; the result replaces _fullCharArray, and _currentIndex is reset to 0 for OnAutoTalking.
    /// </summary>
    protected void PreCalculated()
    {
        // A nearly zero alpha keeps the measuring passes from showing while the label text
        // changes.
        _targetLabel.alpha = 0.0001f;

        StringBuilder sb = new StringBuilder();
        // 라인체인지가 되었는지 여부 판단
        bool isChanged = false;
        while (_fullCharArray.Length > _currentIndex)
        {
            // 만약 라인체인지 됐다면 라인 첫글자에 스페이스 건너뜀.
            if (isChanged)
            {
                // next line = top is nothing
                if (_fullCharArray[_currentIndex].Equals(' '))
                {
                    _currentIndex++;
                }
                // The flag clears after one check, so only a single leading space is dropped per
                // wrapped line.
                isChanged = false;
                // Skipping a trailing space can end the text, so the bounds are checked again
                // before reading.
                if (_fullCharArray.Length <= _currentIndex)
                    break;
            }

            // Color & Tag Check
            if (_fullCharArray[_currentIndex].Equals('['))
            {
                // A bracket tag is copied whole up to its ']' so it is never measured or split;
                // the loop leaves _currentIndex on the ']', and the shared increment below steps
                // past it.
                string token = string.Empty;
                while (!_fullCharArray[_currentIndex].Equals(']'))
                {
                    token += _fullCharArray[_currentIndex++];
                }
                token += "]";
                
                _targetLabel.text = sb.Append(token).ToString();
            }
            else
            {
                _targetLabel.text = sb.Append(_fullCharArray[_currentIndex]).ToString();
            }
            // AssumeNaturalSize resizes the label to fit the current line, so its width reflects
            // the text so far.
            _targetLabel.AssumeNaturalSize();

            // One fontSize of headroom is kept. With widthMax 300 and fontSize 20, the line breaks
            // once its natural width passes 280. The character that crossed the limit stays on the
            // line that is ending.
            if (_targetLabel.width + _targetLabel.fontSize > widthMax)
            {
                _targetLabel.text = string.Empty;

                // forcely newline
                sb.AppendLine();
                // append _targetLabel.text
                _builder.Append(sb.ToString());
                sb.Remove(0, sb.Length);

                // new line
                isChanged = true;
            }
            else if (_fullCharArray[_currentIndex].Equals('\n'))
            {
                // An explicit newline is already in sb, so the line is flushed without adding
                // another break.
                _targetLabel.text = string.Empty;
                _builder.Append(sb.ToString());
                sb.Remove(0, sb.Length);

                // new line
                isChanged = true;
            }
            _currentIndex++;
        }

        // The last partial line has no break to flush it, so it is appended here.
        if (sb.Length > 0)
        {
            _builder.Append(sb.ToString());
        }

        // The wrapped text becomes the array that OnAutoTalking types out, and _builder is emptied
        // so the coroutine can reuse it.
        _fullCharArray = _builder.ToString().ToCharArray();
        _builder.Remove(0, _builder.Length);

        _targetLabel.text = string.Empty;
        // The label gets the full width limit for typing, undoing the shrinking done by the
        // measuring passes.
        _targetLabel.width = widthMax;
        _targetLabel.alpha = 1.0f;
        _currentIndex = 0;
    }

    /// <summary>
    /// Does nothing when there is no text or label. The label width is cached before PreCalculated
    /// because widthMax falls back to it and PreCalculated resizes the label. The coroutine is
    /// started by name so that Stop can end it by the same name.
    /// </summary>
    public void Play(System.Action endAction = null)
    {
        if (string.IsNullOrEmpty(_fullText) || _targetLabel == null)
            return;

        _currentIndex = 0;
        doSkip = false;
        _cachedMaxWidth = _targetLabel.width;
        _fullCharArray = _fullText.ToCharArray();
        _builder = new StringBuilder(_fullText.Length);

        PreCalculated();

        // OnAutoTalking prepends baseColor to each page.
        baseColor = GetBaseColor();
        StartCoroutine("OnAutoTalking");
        isPlaying = true;
        _onEndAutoTalking = endAction;
        PlaySfx();
    }
    
    /// <summary>
    /// Ends typing without invoking the end callback, and returns at once when not playing.
    /// </summary>
    public void Stop()
    {
        if (!isPlaying)
            return;

        StopCoroutine("OnAutoTalking");
        _builder = null;
        isPlaying = false;
        StopSfx();
    }

    /// <summary>
    /// Pause only holds the coroutine before its next character; Resume lets it continue.
    /// </summary>
    public void Pause()
    {
        paused = true;
    }
    public void Resume()
    {
        paused = false;
    }
    
    // Skip
    private bool doSkip = false;
    /// <summary>
    /// During typing, Skip makes the rest of the page appear in the same frame; during a page wait,
    /// it releases the wait.
    /// </summary>
    public void Skip()
    {
        doSkip = true;
    }

    static readonly string SfxName = "UI_Typing";
    /// <summary>
    /// The sound is started only if it is not already playing, and it is set to loop so it runs
    /// across characters until StopSfx.
    /// </summary>
    void PlaySfx()
    {
        if (AudioController.IsPlaying(SfxName))
            return;

        AudioObject obj = AudioController.Play(SfxName);
        if (obj != null)
            obj.primaryAudioSource.loop = true;
    }
    void StopSfx()
    {
        if (!AudioController.IsPlaying(SfxName))
            return;

        AudioController.Stop(SfxName);
    }

    /// <summary>
    /// Waits on realtimeSinceStartup, so typing keeps the same pace even when Time.timeScale is
    /// zero.
    /// </summary>
    IEnumerator WaitForSecondIgnoreTimeScale(float time)
    {
        float targetTime = Time.realtimeSinceStartup + time;
        while (Time.realtimeSinceStartup < targetTime)
            yield return null;
    }

    /// <summary>
    /// Skips only while the tutorial UI exists and its auto-talk next button is not enabled.
    /// </summary>
    private void OnBackClick()
    {
        if (TutorialUI.instance != null && !TutorialUI.instance.isEnableAutoTalkNextBtn)
            Skip();
    }

    IEnumerator OnAutoTalking()
    {
        float defaultTalkingSpeed = _talkingSec;
        _builder.Append(baseColor);
        while (_fullCharArray.Length > _currentIndex)
        {
            // While paused, the coroutine idles frame by frame before it handles the next
            // character.
            while(paused)
            {
                yield return null;
            }

            if (_fullCharArray[_currentIndex].Equals('['))
            {
                string token = string.Empty;
                while (!_fullCharArray[_currentIndex].Equals(']'))
                {
                    token += _fullCharArray[_currentIndex++];
                }
                token += "]";

                _targetLabel.text = _builder.Append(token).ToString();
            }
            else
            {
                _targetLabel.text = _builder.Append(_fullCharArray[_currentIndex]).ToString();
            }

            // Page break test: the label height must reach its full line capacity and the current
            // character must be a newline. With maxLineCount 3, fontSize 20 and spacingY 4, that
            // is 3*20 + 4*1 = 64, so a newline reached at height 64 or more waits for Skip.
            if (_targetLabel.maxLineCount * _targetLabel.fontSize + _targetLabel.spacingY * (_targetLabel.maxLineCount - 2)
                <= _targetLabel.height && _fullCharArray[_currentIndex] == '\n')
            {
                // A skip pressed while typing is cleared here so it cannot release this wait by
                // itself.
                doSkip = false;
                if(_onWaitNextSpeech != null )
                {
                    _onWaitNextSpeech();
                }

                StopSfx();

                bool isEscape = false;
                while (!isEscape)
                {
                    if (doSkip)
                        isEscape = true;
                    yield return null;
                }

                // Restores the speed captured when the coroutine started.
                _talkingSec = defaultTalkingSpeed;

                // After the wait, the label and builder restart as a new page with baseColor, and
                // doSkip is cleared again so the next page types at normal speed.
                _targetLabel.text = string.Empty;
                _builder.Remove(0, _builder.Length);
                _builder.Append(baseColor);
                doSkip = false;

                PlaySfx();
            }

            // While skipping, characters are appended with no yield, so the rest of the page is
            // added in this frame, up to the next page break or the end.
            if (doSkip)
            {
                ++_currentIndex;
                continue;
            }

            ++_currentIndex;
            yield return StartCoroutine(WaitForSecondIgnoreTimeScale(_talkingSec));
        }

        // The state is reset before the end callback runs, and the typing sound is stopped after
        // it.
        isPlaying = false;
        paused = false;
        if (_onEndAutoTalking != null)
            _onEndAutoTalking();

        StopSfx();
        yield return null;
    }
}
