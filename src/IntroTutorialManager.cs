/*
 * Runs the in-game intro tutorial as an ordered list of step objects, keeping one active at a time
 * from StartIngameTutorial through each Next until the last step ends. Scene components register
 * button colliders and depth-adjustable UI positions with it on wake. Tutorial steps hand it the
 * UI objects they attach, and DetachUI later destroys them while restoring depths. Finish resets
 * game state and raises Finished; when nothing listens to Finished, the cheat path goes to
 * character creation instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;

public class IntroTutorialManager : MonoSingleton<IntroTutorialManager>
{
    public string notice = "by mk 의 새로운 구현.";

    [SerializeField]
    private List<TutorialBase> _inGameTutorials = new List<TutorialBase>();
    
    /// <summary>
    /// Index of the active step. It is valid only while it is below the list count, and Next brings
    /// it to the count when the last step ends.
    /// </summary>
    private int _currentIngameTutorialIndex;

    private Dictionary<string, AddTutorialUIPosition> _dicTutorialUIPosition = new Dictionary<string, AddTutorialUIPosition>();
    private GameObject _attachUI;
    private GameObject _attachGuideUI;
    private GameObject _attachStringUI;
    private GameObject _attachDimmed;
    private GameObject _attachMission;
    private GameObject _attachCasterText;
    private GameObject _fightEffect;

    private List<BoxCollider> _listRoundPanelButton = new List<BoxCollider>();

    private string _playerName = string.Empty;
    private string _countryCode = string.Empty;
    private bool _use;

    public TutorialBase currentinGameTutorial { get { return _inGameTutorials[_currentIngameTutorialIndex]; } }
    public GameObject attachGuideUI { get { return _attachGuideUI; } }
    public string playerName { get { return _playerName; } set { _playerName = value; } }
    public string countryCode { get { return _countryCode; } set { _countryCode = value; } }
    public bool use { get { return _use; } set { _use = value; } }
    
    public event Action Finished;

    /// <summary>
    /// Hides every step, so none runs until StartIngameTutorial activates the first.
    /// </summary>
    public override void Init(Intent it)
    {
		_currentIngameTutorialIndex = 0;

        use = false;
		for(int i = 0; i < _inGameTutorials.Count; ++i)
		{
            _inGameTutorials[i].gameObject.SetActive(false);
		}
	}

	public override void OnReset()
	{
		_currentIngameTutorialIndex = 0;
		// Empties the step list, so StartIngameTutorial and Next need it refilled before they can
		// index it.
		_inGameTutorials.Clear();
	}

	public void StartIngameTutorial()
    {
        MarketingToolManager.instance.UserAction(MarketingBase.ActionName.TutorialStart);

        _currentIngameTutorialIndex = 0;
        _inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(true);

        // The fight effect is hidden only if one was registered through SetFightEffect.
        if (_fightEffect != null)
        {
            _fightEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the current step and activates the next one. With three steps, a call at index 2 moves
    /// to 3, which equals the count, so Finish runs and true is returned.
    /// </summary>
    public bool Next()
    {
		_inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(false);

        ++_currentIngameTutorialIndex;

		bool finished = _inGameTutorials.Count == _currentIngameTutorialIndex;
		if (finished)
		{
			Finish();
		}
		else
		{
			_inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(true);
		}

		return finished;
    }

	private void Finish()
	{
		// Logs the player's HP, cast to a whole number, before the state is reset below.
		LogManager.instance.UserAction(LogBase.ActionName.TUTORIAL_CONTROL, new string[] { ((long)GameManager.player.curHP).ToString() });
		MarketingToolManager.instance.UserAction(MarketingBase.ActionName.TUTORIAL_CONTROL);

        use = false;
        // Sets key restrictions to CommandID.Invalid before the game manager reset, and raises
        // Finished last so listeners see the reset state.
        GameManager.keyRestrictions = CommandID.Invalid;
        MonoSingleton<GameManager>.instance.Reset();

        GameManager.EndTutorialSystemReset();

        if (Finished != null)
        {
            Finished();
        }
	}

	public void TutorialEndCheat()
	{
		_inGameTutorials[_currentIngameTutorialIndex].gameObject.SetActive(false);
		Finish();

        // With no Finished listener, the cheat moves on to the CharacterCreate scene itself; when
        // a listener exists, Finish has already raised the event.
        if (Finished == null)
        {
            MonoSingleton<GameManager>.instance.Goto("CharacterCreate");
        }
	}

    public void SendEvent( string eventName )
    {
        // Forwards the PlayMaker event only to the active step.
        if (_inGameTutorials[_currentIngameTutorialIndex] != null)
        {
            _inGameTutorials[_currentIngameTutorialIndex].SendEvent(eventName);
        }
    }

    public void AddTutorialRoundPanelButton(BoxCollider collider)
    {
        _listRoundPanelButton.Add(collider);
    }

    /// <summary>
    /// Enables or disables every registered round panel collider together.
    /// </summary>
    public void SetRoundPanelButton(bool enable)
    {
        for (int i = 0; i < _listRoundPanelButton.Count; ++i)
        {
            _listRoundPanelButton[i].enabled = enable;
        }
    }

    public void AddTutorialUIPosition(string name, AddTutorialUIPosition position)
    {
        // A name is looked up on the latest panel that carries it: a round panel built again for the next fight
        // (the old one is destroyed only at the frame's end) takes the names over from the one it replaces.
        _dicTutorialUIPosition[name] = position;
    }

    public AddTutorialUIPosition GetAttachPositionGameObject(string name)
    {
        AddTutorialUIPosition outObject = null;
        // For an unknown name TryGetValue leaves outObject null, so the caller gets null.
        _dicTutorialUIPosition.TryGetValue(name, out outObject);
        if (outObject != null)
        {
            return outObject;
        }

        return null;
    }

    /// <summary>
    /// These setters only store references; DetachUI destroys whatever they hold.
    /// </summary>
    public void SetActionImageObject(GameObject obj)
    {
        _attachUI = obj;
    }

    public void SetGuideImageObject(GameObject obj)
    {
        _attachGuideUI = obj;
    }

    public void SetTextObject(GameObject obj)
    {
        _attachStringUI = obj;
    }

    public void SetDimmedObject(GameObject obj)
    {
        _attachDimmed = obj;
    }

    public void SetCasterTextObject(GameObject obj, string nameStringID)
    {
        _attachCasterText = obj;
        if (_attachCasterText != null)
        {
            TutorialCasterText textHandel = _attachCasterText.GetComponent<TutorialCasterText>();
            if (textHandel != null)
            {
                // Looks up the caster label text in the string table by ID; objects without
                // TutorialCasterText keep their existing text.
                textHandel.text.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(nameStringID);
            }
        }
    }

    public void SetMissionObject(GameObject obj, string nameStringID)
    {
        _attachMission = obj;
        if (_attachMission != null)
        {
            MissionGuideItem textHandel = _attachMission.GetComponent<MissionGuideItem>();
            if (textHandel != null)
            {
                textHandel.SetText(nameStringID);
            }
        }
    }

    /// <summary>
    /// Does nothing until SetMissionObject has supplied an object with a MissionGuideItem.
    /// </summary>
    public void ProgressMission(int count, int max)
    {
        if (_attachMission != null)
        {
            MissionGuideItem textHandel = _attachMission.GetComponent<MissionGuideItem>();
            if (textHandel != null)
            {
                textHandel.SetMission(count, max);
            }
        }
    }

    public void DetachGuideUI()
    {
        if (_attachGuideUI != null)
        {
            UnityEngine.Object.DestroyObject(_attachGuideUI);
            // Clearing the field makes a later DetachUI skip the guide image instead of destroying
            // it a second time.
            _attachGuideUI = null;
        }
    }

    public void DetachUI()
    {
        // Restores every registered position's depth first, then destroys each attached object.
        // The fields are not cleared here; once destruction completes, Unity's overloaded null
        // check reports them as null.
        foreach (AddTutorialUIPosition it in _dicTutorialUIPosition.Values)
        {
            it.ResetDepth();
        }

        if (_attachUI != null)
        {
            UnityEngine.Object.DestroyObject(_attachUI);
        }

        if (_attachGuideUI != null)
        {
            UnityEngine.Object.DestroyObject(_attachGuideUI);
        }

        if (_attachStringUI != null)
        {
            UnityEngine.Object.DestroyObject(_attachStringUI);
        }

        if (_attachDimmed != null)
        {
            UnityEngine.Object.DestroyObject(_attachDimmed);
        }

        if (_attachMission != null)
        {
            UnityEngine.Object.DestroyObject(_attachMission);
        }

        if (_attachCasterText != null)
        {
            UnityEngine.Object.DestroyObject(_attachCasterText);
        }
    }

    public void SetFightEffect(GameObject obj)
    {
        _fightEffect = obj;
    }
}
