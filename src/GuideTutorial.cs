/*
 * Shows per-opponent guide tutorials during mission matches. GuideTutorial filters its inspector
 * list to the entries whose npcID matches the selected opponent. On each Show call it asks those
 * entries in order whether their trigger is met, and the first one that passes is shown through
 * the tutorial manager. GuideTutorialData counts trigger checks and shows, and TutorialComplete
 * clears the current entry so the next one can run.
 */
using UnityEngine;
using System;

public class GuideTutorial : MonoBehaviour
{

    /// <summary>
    /// Show does nothing while the round's remaining time is at or below this threshold; with a
    /// threshold of 30 and 25 seconds left, 30 &gt;= 25, so it returns.
    /// </summary>
    [SerializeField]
    private float _lastRoundTime = 0.0f;
    [SerializeField]
    GuideTutorialData[] _tutorials;

    GuideTutorialData[] _applyTutorials;
    GuideTutorialData _curShowTutorial = null;

    public bool isProgress
    {
        get
        {
            return _curShowTutorial != null;
        }
    }

    public bool isEmpty
    {
        get
        {
            return _applyTutorials == null || _applyTutorials.Length == 0;
        }
    }

    public GuideTutorialData CurShowTutorial
    {
        get
        {
            return _curShowTutorial;
        }
    }

    public void Init()
    {
        // Outside mission matches nothing is set up, so _applyTutorials stays null at first and
        // Show returns on isEmpty.
        if (MonoSingleton<GameManager>.instance.matchType != Marlboro.MatchRound.MatchType.Mission)
        {
            return;
        }

        _curShowTutorial = null;

        _applyTutorials = GetTutorialList();

        // Resets every entry, including entries for other opponents, and clears their repeat
        // counts as well as their trigger counts.
        for (int i = 0; i < _tutorials.Length; ++i)
        {
            _tutorials[i].Init();
        }

    }

    public void Reset()
    {
        for (int i = 0; i < _tutorials.Length; ++i)
        {
            _tutorials[i].Reset();
        }
    }

    public void Show()
    {
        if(isEmpty == true)
        {
            return;
        }

        if (_lastRoundTime >= GameTime.leftRoundTime)
        {
            return;
        }

        GuideTutorialData data = GetTutorial();
        if (data == null || data.isActivate == true)
        {
            return;
        }

        _curShowTutorial = data;
        _curShowTutorial.Show();
    }

    public void TutorialComplete()
    {
        if (_curShowTutorial != null)
        {
            _curShowTutorial.Reset();
            _curShowTutorial = null;
        }
    }

    /// <summary>
    /// Checking an entry advances its trigger counter, and the scan stops at the first entry that
    /// passes, so entries after it are not counted on that call.
    /// </summary>
    private GuideTutorialData GetTutorial()
    {
        for (int i = 0; i < _applyTutorials.Length; ++i)
        {
            if (_applyTutorials[i].CheckTutorial() == true)
            {
                return _applyTutorials[i];
            }
        }
        return null;
    }

    GuideTutorialData[] GetTutorialList()
    {
        if (MonoSingleton<Npc>.instance.selected == null)
            return null;

        int npcId = MonoSingleton<Npc>.instance.selected.npcID;
        return Array.FindAll<GuideTutorialData>(_tutorials, x => x.npcID == npcId );
    }
}

[Serializable]
public class GuideTutorialData
{
    public enum check_type
    {
        EvadeFail,
    }

    [SerializeField]
    private check_type _checkType;
    [SerializeField]
    private int _npcID;
    /// <summary>
    /// _value is how many trigger checks are needed before the entry fires; _repeat caps how many
    /// times it may show unless _infinite is set.
    /// </summary>
    [SerializeField]
    private int _value;
    [SerializeField]
    private int _repeat;
    [SerializeField]
    private float _delayTime;
    [SerializeField]
    private bool _infinite;
    [SerializeField]
    private TutorialQueue tutorial;


    private int _curRepeat = 0;
    private int _curValue = 0;

    public bool isActivate { get; set;}

    public float delayTime
    {
        get
        {
            return _delayTime;
        }
    }

    public int npcID
    {
        get
        {
            return _npcID;
        }
    }

    public void Init()
    {
        _curRepeat = 0;
        _curValue = 0;
        isActivate = false;
    }

    public void Reset()
    {
        _curValue = 0;
        isActivate = false;
    }

    public bool CheckTutorial()
    {
        if (_infinite == false)
        {
            if (_repeat <= _curRepeat)
            {
                return false;
            }
        }

        switch (_checkType)
        {
            case check_type.EvadeFail:
                return CheckEvade();
        }
 
        return true;
    }

    bool CheckEvade()
    {
        if (GameManager.player == null)
        {
            return false;
        }
         
        // Each call counts one check. With _value 3, the first two calls return false (counts 1
        // and 2) and the third returns true.
        if( ++_curValue < _value )
        {
            return false;
        }
        
        return true;
    }

    public void Show()
    {
        // Nothing shows while another tutorial is running, while the manager is off, or while this
        // entry is already active.
        bool able = tutorial != null && !isActivate && TutorialManager.Use && !MonoSingleton<TutorialManager>.instance.isTutorial;
        if (!able)
            return;

        // The counters change only when the manager reports that the local tutorial started.
        // Otherwise the trigger count stays at or above _value, so the entry passes again on its
        // next check.
        if (MonoSingleton<TutorialManager>.instance.ShowLocalTutorial(tutorial.name) == true)
        {
            ++_curRepeat;
            _curValue = 0;
            isActivate = true;
        }
    }
}
