/*
 * Presents one NPC slot in a stage list: name and image, a locked or open state, a boss mark, a
 * message balloon, and a clear mark with a grade. A PlayMaker state machine can be driven through
 * SendEvent and queried by its active state name, and TweenRestart replays one of three DOTween
 * groups. Unlock sets the button, the lock objects and the image tint together. Clear chooses
 * between showing the unlock balloon and showing the grade mark.
 */
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.StringTable;
using DG.Tweening;
using System;
using UnityEngine;

public class UINpcItem : MonoBehaviour
{
    //--------------------------------------------------------------------------
    public enum TweenType
    {
        None, 
        Lock,
        UnLock,
        Clear
    }

	//--------------------------------------------------------------------------
	// Serialized Members
	//--------------------------------------------------------------------------
	[SerializeField] private PlayMakerFSM  _FSM;
	[SerializeField] private GameObject    _labelRoot;
    [SerializeField] private GameObject    _clearTween;
    [SerializeField] private UITexture     _npcImage;
	[SerializeField] private AnimatedColor  _npcImageColor;
    [SerializeField] private GameObject    _locked;
    [SerializeField] private UILabel       _labelLocked;
    [SerializeField] private GameObject    _clearMark;
    [SerializeField] private GameObject    _tutorialMark;
    [SerializeField] private GameObject    _open;
    [SerializeField] private GameObject    _BossMark;
    [SerializeField] private TCImageButton _btn;
    [SerializeField] private UILabel       _labelNpcName;
	//--------------------------------------------------------------------------
	// Public Members
	//--------------------------------------------------------------------------
	public GameObject clearmark    { get; private set; }
    public GameObject tutorialMark { get; private set; }

    //--------------------------------------------------------------------------
    // Public Methods
    //--------------------------------------------------------------------------
    public void SendEvent(string eventName)
    {
        if( _FSM!= null )
            _FSM.SendEvent(eventName);
    }

    public bool IsStartsWith(string str)
    {
        if (_FSM == null)
            return false;

        // Checks the current state name by prefix; with no state machine the result is false.
        return _FSM.ActiveStateName.StartsWith(str);
    }

    /// <summary>
    /// Each type restarts the tweens bound to a different object: Clear uses the clear tween, Lock
    /// the state machine's object, and UnLock the locked object. None does nothing.
    /// </summary>
    public void TweenRestart(TweenType type)
    {
        switch(type)
        {
            case TweenType.Clear:
                DOTween.Restart(_clearTween, true);
                break;
            case TweenType.Lock:
                DOTween.Restart(_FSM.gameObject, true);
                break;
            case TweenType.UnLock:
                DOTween.Restart(_locked, true);
                break;
            default:
				break;
        }
    }

    /// <summary>
    /// Locked slots take their tint from color, parsed as integer color values. Unlocked slots are
    /// tinted white and ignore the color argument.
    /// </summary>
    public void Unlock(bool unlock, string color = null)
    {
        UnlockAnimationFinish(unlock);
        _btn.isEnabled = unlock;        
        _locked.SetActive(!unlock);
        _open.SetActive(unlock);
		if( unlock ){
			_npcImageColor.color = Color.white;
		}else{
        	_npcImageColor.color = ColorExtensions.ParseFromIntValues(color);
		}
    }

    /// <summary>
    /// Also invalidates the NPC image widget and its children after the lock state changes.
    /// </summary>
    public void UnlockAnimationFinish(bool unlocked)
    {
        if (_btn != null)
            _btn.isEnabled = unlocked;        
        if (_locked != null)
            _locked.SetActive(!unlocked);
        if (_npcImage != null)
            _npcImage.Invalidate(true);
    }

	public void SetNpcUI(string str, Texture img)
	{
        if (_labelNpcName != null)
            _labelNpcName.text = str;
        if (_npcImage != null)
			_npcImage.mainTexture = img;
	}

    public void SetBossMark(bool isBoss)
    {
        if (_BossMark != null)
            _BossMark.SetActive(isBoss);
    }

    public void SetLabelBalloon(string str)
    {
        if (_labelLocked == null)
            return;

        // An empty string hides the whole balloon root; any other text shows it.
        if (str.CompareTo(string.Empty) == 0)
        {
            _labelRoot.SetActive(false);
        }
        else
        {
            _labelRoot.SetActive(true);
            _labelLocked.text = str;
        }
    }

    /// <summary>
    /// Returns at once if there is no clear mark. The balloon is first set from the NPC's unlock
    /// text. A cleared NPC then has every child of the clear mark hidden, only the child named
    /// after its grade shown, and the balloon hidden.
    /// </summary>
    public void Clear(bool isClear, NpcCharacterData npcData)
    {
        if (_clearMark == null)
            return;

        SetLabelBalloon(StringTableExtension.GetContentsUnlockStringFromNPCID(npcData.npcID));
        _clearMark.SetActive(isClear);
        if (isClear == true)
        {
            for (int i = 0; i < _clearMark.transform.childCount; ++i)
            {
                Transform child = _clearMark.transform.GetChild(i);
                if (child != null)
                    child.gameObject.SetActive(false);
            }

            MatchResultGradeData data = ArcadeRewardData.GetMatchResultGrade(npcData.npcID);
            // The grade's string form must equal a child object's name; if no child matches,
            // nothing under the mark is shown.
            Transform target = _clearMark.transform.Find(data.Grade.ToString());
            if ( target != null)
                target.gameObject.SetActive(true);

            SetLabelBalloon(string.Empty);
        }
    }
}
