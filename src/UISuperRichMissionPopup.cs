/*
 * Shows a choice of staff missions with a character story scene beside it. OnCreate finds the
 * staff mission record from the intent, loads its missions, fills up to two buttons sorted by
 * Order, and starts the story scene. Picking a mission runs a currency check chosen by bet type,
 * then RequestStartMission sends the choice to the server. Declining or cancelling sends a cancel
 * request to the same endpoint. Both requests share the Waiting flag, so a second request is
 * dropped while one is pending, and both close the popup and call onSelect when the reply arrives.
 * The story scene first loads each actor's assets asynchronously, and only shows the panel and
 * plays the current node once the loadings map is empty.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using DG.Tweening;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Npc;
using Marlboro.Rewards;
using Marlboro.Storytelling;
using Marlboro.SuperRich;
using Marlboro.UserData;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;
using MaldivesUnity.LitJson;
using UnityEngine;
using TextTable = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>;

public class UISuperRichMissionPopup : UIPopupActivity, Champion.IResponse
{
    /// <summary>
    /// Widget references for one mission slot, set in the inspector. A slot shows either
    /// betButtonObject or nobetButtonObject, depending on the mission's bet type.
    /// </summary>
    [Serializable]
    private struct MissionButtonUI
    {
        public GameObject gameObject;
        public UILabelHelper missionText;
        public UITexture rewardIcon;
        public UILabelHelper rewardValue;
        public UILabelHelper betValue;
        public UITexture betIcon;
        public UIButton betButton;
        public GameObject betButtonObject;
        public GameObject nobetButtonObject;
    }
    
    /// <summary>
    /// Needs at least two entries. Slots 0 and 1 map to missions[0] and missions[1] after sorting,
    /// and OnSelectMission1 and OnSelectMission2 use those indexes directly.
    /// </summary>
    [SerializeField]
    private MissionButtonUI[] missionButtons;
    
    [Header("Storytelling")]
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private GameObject[] _actorPrefab;
    [SerializeField]
    private GameObject _actorParents;
    [SerializeField]
    private GameObject _illustParents;
    [SerializeField]
    private UITexture _scenarioIllusts;
    [SerializeField]
    private GameObject _objPool;
    [SerializeField]
    private GameObject _nameObjs;
    [SerializeField]
    private GameObject _balloonObj;
    [SerializeField]
    private GameObject _scriptLabelObj;
    [SerializeField]
    private GameObject _outPoint;
    
    /// <summary>
    /// Null when the intent has no STAFF_MISSION_ID or the table lookup returns nothing. In that
    /// case OnCreate declines at once.
    /// </summary>
    private SuperRichMissionData staffMissionData;
    /// <summary>
    /// Called after either server request answers, whether it succeeded or failed.
    /// </summary>
    private OnClickAction onSelect;

    /// <summary>
    /// Sorted in place by Order in SetMissionButtons, so from then on a button's index equals its
    /// list index.
    /// </summary>
    private List<SuperRichMission> missions;
    /// <summary>
    /// Backing field for Waiting. Write it only through the property, so the shared wait indicator
    /// stays in step with it.
    /// </summary>
    private bool wating;
	
    #region Storytelling
    /// <summary>
    /// Applied to the illustration when an actor leaves; _normColor restores it when an actor is
    /// shown.
    /// </summary>
    private Color _deemedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    private Color _normColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Actors taken off screen by SuspendCharcter wait here until GetCharacter reuses them.
    /// </summary>
    private List<UIStorytelling.StorytellingActor> actorPool = new List<UIStorytelling.StorytellingActor>();
    private Storytelling currentStorytelling = null;
    private bool isPlaying = false;
    /// <summary>
    /// The one actor currently on screen. It is replaced when a node names a different NPC id.
    /// </summary>
    private UIStorytelling.StorytellingActor _actorInstance;
    private Champion.UI.WaitResponseItem waitLoading;
    /// <summary>
    /// Maps each pending asset path to the actor id it was requested for. Entries are removed in
    /// OnLoadDone, and an empty map starts OnLoadFinished.
    /// </summary>
    private Dictionary<string, int> loadings = new Dictionary<string, int>();
    /// <summary>
    /// Filled by OnLoadDone. getActorPrefab reads it only for ids below the multipart start index.
    /// </summary>
    Dictionary<int, GameObject> prefabTable = new Dictionary<int, GameObject>();     //! 캐릭터별 프리팹 저장 테이블
    #endregion

    /// <summary>
    /// Both intent keys are optional. Without a staff mission that can be resolved, no buttons or
    /// scene are set up and the cancel request is sent straight away.
    /// </summary>
    public override void OnCreate(Intent it)
    {
        if(it.Contains("STAFF_MISSION_ID") == true)
        {
            // The intent value must be a boxed int, or this unboxing cast throws.
            int staffMissionID = (int)it["STAFF_MISSION_ID"];
            staffMissionData = BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>.Instance.GetSuperRichStaffData(staffMissionID);
        }
        
        if (it.Contains("ON_SELECT"))
        {
            this.onSelect = (OnClickAction)it["ON_SELECT"];
        }
        
        if (this.staffMissionData != null)
        {
            missions = BaseTable<int, SuperRichMissionData, SuperRichMissionContainer, SuperRichMissionTable>
                .Instance.GetSuperRichMissionList(staffMissionData.Id);
            
            SetMissionButtons();
            
            // The scene uses the staff record's storytelling id, not an id per mission.
            PlayStorytelling(staffMissionData.StorytellingID);
        }
        else
        {
            OnDecline();
        }
    }
    
    /// <summary>
    /// Setting true registers this popup with the shared wait indicator and setting false removes
    /// it. Every true must be matched by a false in a response callback, or the indicator stays up.
    /// </summary>
    bool Waiting
    {
        get { return wating; }
        set
        {
            wating = value;
            if (value == true) UIWaitResponse.instance.Add(this, false);
            else UIWaitResponse.instance.Remove(this);
        }
    }

    /// <summary>
    /// Shows missions only when there are exactly one or two. A null list, zero missions, or three
    /// or more missions hide both slots.
    /// </summary>
    void SetMissionButtons()
    {
        if (this.missions == null)
        {
            this.missionButtons[0].gameObject.SetActive(false);
            this.missionButtons[1].gameObject.SetActive(false);
            return;
        }
        
        // Sorts ascending by Order. For example, orders 3 and 1 become [1, 3], so the Order-1
        // mission goes to slot 0 and to OnSelectMission1.
        missions.Sort((SuperRichMission m1, SuperRichMission m2) =>
        {
            return m1.Order.CompareTo(m2.Order);
        });
        
        if(missions.Count == 1)
        {
            this.missionButtons[0].gameObject.SetActive(true);
            this.missionButtons[1].gameObject.SetActive(false);
            
            SetMissionButton(0);
        }
        else if(missions.Count == 2)
        {
            this.missionButtons[0].gameObject.SetActive(true);
            this.missionButtons[1].gameObject.SetActive(true);
            
            SetMissionButton(0);
            SetMissionButton(1);
        }
        else
        {
            this.missionButtons[0].gameObject.SetActive(false);
            this.missionButtons[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one slot from missions[index]. The bet type "N" means no bet; any other type shows the
    /// bet icon and amount.
    /// </summary>
    void SetMissionButton(int index)
    {
        MissionButtonUI missionButtonUI = missionButtons[index];
        SuperRichMission mission = missions[index];
        
        missionButtonUI.missionText.DoRefresh(SuperrichMissionManager.GetMissionDesc(mission));
        
        // The reward icon is built from the reward type, id 0 and the reward amount.
        missionButtonUI.rewardIcon.Set(new RewardItem(mission.RewardType, 0, mission.Reward));
        missionButtonUI.rewardValue.DoRefresh(mission.Reward.ToString());
        
        if(mission.BetType.Equals("N"))
        {
            missionButtonUI.betButtonObject.SetActive(false);
            missionButtonUI.nobetButtonObject.SetActive(true);
            
            missionButtonUI.betButton.enabled = true;
        }
        else
        {
            missionButtonUI.betButtonObject.SetActive(true);
            missionButtonUI.nobetButtonObject.SetActive(false);
            
            missionButtonUI.betIcon.Set(new RewardItem(mission.BetType, 0, mission.BetValue));

            // A zero or negative bet shows a text table string instead of a number.
            if(mission.BetValue > 0)
            {
                missionButtonUI.betValue.DoRefresh(mission.BetValue.ToString());
            }
            else
            {
                missionButtonUI.betValue.DoRefresh(TextTable.Instance.GetItem("Tutorial_TutorialBoxCost"));
            }
            
            // Only "B" bets are checked against SCoin here. For example, BetValue 500 with 300
            // SCoin disables the button. "G" and "C" bets stay enabled and are checked on click in
            // OnSelectMission.
            if ((mission.BetType.Equals("B") && PCDataManager.instance.SCoin < mission.BetValue))
            {
                missionButtonUI.betButton.enabled = false;
            }
            else
            {
                missionButtonUI.betButton.enabled = true;
            }
        }
    }
    
    public void OnSelectMission1()
    {
        OnSelectMission(0);
    }

    public void OnSelectMission2()
    {
        OnSelectMission(1);
    }

    /// <summary>
    /// Routes by bet type. "G" goes through the soft currency check, whose two callbacks start the
    /// mission with isCash false or true. "C" goes through the hard currency check and always pays
    /// as cash. Any other type starts at once with isCash false.
    /// </summary>
    void OnSelectMission(int index)
    {
        SuperRichMission mission = missions[index];
        // A null entry in the list is handled as a decline.
        if (mission == null)
        {
            OnDecline();
            return;
        }

        if (mission.BetType.Equals("G"))
        {
            ResourceShortage.CheckSoftCurrency(mission.BetValue,
                () => { RequestStartMission(mission, false); }, () => { RequestStartMission(mission, true); });
        }
        else if (mission.BetType.Equals("C"))
        {
            ResourceShortage.CheckHardCurrency(mission.BetValue,
                () => { RequestStartMission(mission, true); });
        }
        else
        {
            RequestStartMission(mission, false);
        }
    }

    /// <summary>
    /// Sends the mission id and whether the price is paid in cash. The Waiting guard drops repeated
    /// clicks until the server answers.
    /// </summary>
    void RequestStartMission(SuperRichMission mission, bool isCash)
    {
        if (Waiting)
        {
            return;
        }

        JsonData sendData = new JsonData();
        sendData["STAFF_MISSION_ID"] = mission.Id;
        sendData["PRICE_IS_CASH"] = isCash;

        Waiting = true;
        MaldivesUnityController.Instance.SendPacket("ChallengerMatch/requestStaffMission", sendData,
            (MaldivesResult req_result, JsonData req, JsonData ack) =>
            {
                // Cleared first, so the indicator is removed on both the success and the failure
                // path.
                Waiting = false;

                if (req_result.isSuccess)
                {
                    // The profile and wealth blocks are each optional in the reply. Each is
                    // applied only if present, and always before StartMission runs.
                    if (ack.ContainsKey("USER_DATA"))
                    {
                        PCDataManager.instance.RefreshProfile(ack, true);
                    }

                    if (ack.ContainsKey("WEALTH_DATA"))
                    {
                        string json = ack["WEALTH_DATA"].ToJson();
                        PlayerWealth playerWealth = JsonMapper.ToObject<PlayerWealth>(json);
                        PCDataManager.instance.InitPlayerWealth(playerWealth);
                    }

                    SuperrichMissionManager.instance.StartMission(mission);
                }
                else
                {
                    // A failed request resets the mission state instead of starting it, but the
                    // popup still closes below.
                    SuperrichMissionManager.instance.ResetMission();
                }

                OnOK();

                if (onSelect != null)
                {
                    onSelect();
                }
            });
    }

    /// <summary>
    /// Resets the local mission state before the cancel request is sent, so the reset holds even if
    /// the request fails. The reply content is not read.
    /// </summary>
    public void OnDecline()
    {
        if (Waiting)
        {
            return;
        }

        Waiting = true;

        SuperrichMissionManager.instance.ResetMission();
        
        JsonData sendData = new JsonData();
        // The cancel request carries only this flag, with no mission id.
        sendData["cancel"] = true;

        MaldivesUnityController.Instance.SendPacket("ChallengerMatch/requestStaffMission", sendData,
            (MaldivesResult req_result, JsonData req, JsonData ack) =>
            {
                Waiting = false;

                OnOK();

                if (onSelect != null)
                {
                    onSelect();
                }
            });
    }
    public override void OnClose()
    {
    }

    #region Storytelling

    /// <summary>
    /// Returns silently if the id is not in the table, the story cannot be created, or it has no
    /// current node. Otherwise it starts asset loading, and the scene plays from OnLoadFinished.
    /// </summary>
    public void PlayStorytelling(int storytellingId)
    {
        if (!StorytellingTable.Items.ContainsKey(storytellingId))
            return;
        currentStorytelling = StorytellingTable.Instance.CreateStorytelling(storytellingId);
        
        if (currentStorytelling == null)
            return;
        StorytellingNode storytellingNode = currentStorytelling.GetCurrentNode();
        if (storytellingNode == null)
            return;

        Load();
    }
    
    /// <summary>
    /// Handles each entry of one node in order. Leave and Out hide the speech balloon, dim the
    /// illustration and slide its parent to the out point over 0.5 seconds. Any other transform
    /// type shows the NPC and its line, and plays its audio if one is named.
    /// </summary>
    void OnPlayStorytellingNode(List<StorytellingData> nodeDatas)
    {
        for (int i = 0; i < nodeDatas.Count; i++)
        {
            StorytellingData storytellingData = nodeDatas[i];
            if (storytellingData == null)
                continue;
            if (storytellingData.TransformType == StorytellingTransformType.Leave ||
                storytellingData.TransformType == StorytellingTransformType.Out)
            {
                {
                    // The same illustration parent is moved, whichever NPC the entry names.
                    var characterPos = _illustParents;
                    _balloonObj.SetActive(false);
                    characterPos.GetComponentInChildren<UITexture>().color = _deemedColor;
                    characterPos.transform.DOLocalMoveX(_outPoint.transform.localPosition.x, 0.5f)
                        .SetEase(Ease.OutQuad).OnComplete(OnRetreatComplete);
                }                
            }
            else
            {
                SetNpc(storytellingData);
                SetDesciption(storytellingData);

                if (!string.IsNullOrEmpty(storytellingData.AudioName))
                {
                    AudioController.Play(storytellingData.AudioName);
                }
            }
        }
    }
    
    void OnRetreatComplete()
    {
    }

    void SetNpc(StorytellingData storytellingData)
    {
        // The name label is only updated when the entry has a line to show. Its text key is built
        // from the NpcID.
        if (!string.IsNullOrEmpty(storytellingData.DescriptionID))
        {
            _nameObjs.GetComponentInChildren<UILabel>().text = TextTable.Instance.GetItem(string.Format("Common_ArcadeNpcName_{0}", storytellingData.NpcID));
        }

        _actorInstance = GetCharacter(storytellingData.NpcID, storytellingData.TransformType);
        
        Character charComponent = null;
        if(_actorInstance != null)
        {
            charComponent = _actorInstance.ActorGameObject.GetComponentInChildren<Character>();
        }
        
        var actor = _actorInstance;
        var characterPos = _illustParents;

        // A Character component falls back to the Shop_Idle animation when idle.
        if (charComponent)
        {
            charComponent.defaultIdleAnimName = "Shop_Idle";
        }
        
        // Animation lookup order is Character.Idle, then AnimationHelper, then a plain Animation
        // component. The first one present is used.
        if (!string.IsNullOrEmpty(storytellingData.AnimationName))
        {
            if ((bool) charComponent)
            {
                charComponent.Idle(storytellingData.AnimationName);
            }
            else if (actor != null)
            {
                var animComponent = actor.ActorGameObject.GetComponentInChildren<AnimationHelper>();
                if (animComponent != null)
                {
                    animComponent.Play(storytellingData.AnimationName);
                }
                else
                {
                    var animation = actor.ActorGameObject.GetComponentInChildren<Animation>();
                    if (animation != null)
                    {
                        // With BasedOnRenderers, Unity skips animating while the renderers are not
                        // visible.
                        animation.cullingType = AnimationCullingType.BasedOnRenderers;
                        animation.Play(storytellingData.AnimationName);
                    }
                }
            }
        }

        if(actor != null)
        {
            actor.ActorGameObject.SetActive(true);
        }
        
        // The illustration is shown at full color even when no actor was found.
        _illustParents.SetActive(true);
        characterPos.GetComponentInChildren<UITexture>().color = _normColor;
    }

    /// <summary>
    /// Returns the current actor if its id matches. Otherwise it suspends that actor, resets the
    /// illustration to the out point, and looks in the pool for a reusable actor before creating a
    /// new one.
    /// </summary>
    UIStorytelling.StorytellingActor GetCharacter(int id, StorytellingTransformType storytellingDataDir)
    {
        var actor = _actorInstance;
        if (actor != null)
        {
            if (actor.id == id)
            {
                return actor;
            }
            else
            {
                SuspendCharcter(actor);
                _actorInstance = null;
            }
        }
        
        // The illustration starts at the out point and stays hidden until SetNpc activates it.
        _illustParents.transform.position = _outPoint.transform.position;
        _illustParents.SetActive(false);

        // Reuse follows isSameTypePrefab: any two multipart ids match, so with a start index of
        // 1000 a pooled actor 1005 is reused for id 1010. Below the start index the ids must be
        // equal.
        foreach (var actorPrefab in actorPool)
        {
            // multipart character check
            if (isSameTypePrefab(id, actorPrefab) == true)
            {
                actorPrefab.ActorGameObject.transform.SetParent(_actorParents.transform, false);
                actorPool.Remove(actorPrefab);
                return actorPrefab;
            }
        }

        var newActor = CreateNpcCharacters(id, storytellingDataDir);
        if (newActor == null)
        {
            return null;
        }
        newActor.ActorGameObject.transform.SetParent(_actorParents.transform, false);
        return newActor;
    }

    /// <summary>
    /// Hides the actor and moves it under the pool object, where GetCharacter can find it again.
    /// </summary>
    void SuspendCharcter(UIStorytelling.StorytellingActor actor)
    {
        actor.ActorGameObject.SetActive(false);
        actorPool.Add(actor);
        actor.ActorGameObject.transform.SetParent(_objPool.transform, false);
    }

    bool isSameTypePrefab(int wannaPrefabID, UIStorytelling.StorytellingActor actorPrefab)
    {
        if (isMultipartsCharacter(actorPrefab.id) == true)
        {
            if (isMultipartsCharacter(wannaPrefabID) == true)
            {
                return true;
            }
        }
        
        if (actorPrefab.id == wannaPrefabID)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ids at or above the start index from Constants all share the single prefab _actorPrefab[0].
    /// </summary>
    bool isMultipartsCharacter(int nCharID)
    {
        return nCharID >= MonoSingleton<Constants>.instance.ArcadeCharStartIndex;
    }
    
    /// <summary>
    /// Returns null when no prefab is known for the id. For an id below the start index, that means
    /// its load has not finished or did not produce a GameObject.
    /// </summary>
    UIStorytelling.StorytellingActor CreateNpcCharacters(int id, StorytellingTransformType storytellingDataDir)
    {
        GameObject characterPrefab = getActorPrefab(id);

        if (characterPrefab == null)
        {
            return null;
        }
        UIStorytelling.StorytellingActor actor = new UIStorytelling.StorytellingActor();
        actor.ActorGameObject = NGUITools.AddChild(_objPool, characterPrefab);
        NGUITools.SetChildLayer(actor.ActorGameObject.transform, actor.ActorGameObject.layer);
        actor.ActorGameObject.transform.SetParent(_objPool.transform, false);
        // Restores the prefab's own local position, rotation and scale, which NGUITools.AddChild
        // resets.
        actor.ActorGameObject.transform.localPosition = characterPrefab.transform.localPosition;
        actor.ActorGameObject.transform.localRotation = characterPrefab.transform.localRotation;
        actor.ActorGameObject.transform.localScale = characterPrefab.transform.localScale;
        actor.id = id;

        return actor;
    }
    
    /// <summary>
    /// Multipart ids always use _actorPrefab[0]. Other ids come from prefabTable, and the result is
    /// null while their load is missing.
    /// </summary>
    GameObject getActorPrefab(int nCharID)
    {
        GameObject actorPrefab = null;

        if (isMultipartsCharacter(nCharID) == true)
        {
            actorPrefab = _actorPrefab[0];
        }
        else
        {
            prefabTable.TryGetValue(nCharID, out actorPrefab);
        }
        return actorPrefab;
    }
    
    /// <summary>
    /// Hides the balloon first and shows it only when the description key exists in the text table.
    /// </summary>
    void SetDesciption(StorytellingData storytellingData)
    {
        _balloonObj.SetActive(false);
        if (string.IsNullOrEmpty(storytellingData.DescriptionID)) return;
        if (TextTable.Instance.IsExist(storytellingData.DescriptionID))
        {
            _balloonObj.SetActive(true);
            _scriptLabelObj.GetComponent<UILabel>().text = TextTable.Instance.GetItem(storytellingData.DescriptionID);
        }
    }

    /// <summary>
    /// Collects asset paths for every actor in the current node's storytelling. These are the
    /// costume part prefabs for actors with an NPC record, plus the actor's own prefab unless
    /// prefabTable already has it. Paths already in loadings are skipped, so each path is requested
    /// once and mapped to the first actor that needed it.
    /// </summary>
    private void Load()
    {
        waitLoading = new Champion.UI.WaitResponseItem();
        HashSet<int> actorIds = new HashSet<int>();
        HashSet<string> loadList = new HashSet<string>();
        var nodeData = currentStorytelling.GetCurrentNode();
        var storytellingActor = StorytellingTable.Instance.GetActorList(nodeData.storytellingId);
        if (storytellingActor != null)
        {
            foreach (var actorData in storytellingActor)
            {
                //! Costume prefab loading
                var arcadeNpcData = BaseTable<int, ArcadeNpcData, ArcadeNpcContainer, ArcadeNpcTable>.Instance.Get(actorData.Id);
                if (arcadeNpcData != null)
                {
                    var defualtGears = arcadeNpcData.GetCostumeItems();
                    if (defualtGears != null)
                    {
                        foreach (var itemData in defualtGears)
                        {
                            var partsPrefabNames = PartsAsset.instance.CompilePrefabFileNames(defualtGears);
                            foreach (var partsPrefabName in partsPrefabNames)
                            {
                                if (string.IsNullOrEmpty(partsPrefabName) == false)
                                {
                                    if (loadings.ContainsKey(partsPrefabName) == false)
                                    {
                                        loadings.Add(partsPrefabName, actorData.Id);
                                        loadList.Add(partsPrefabName);
                                    }
                                }
                            }
                        }
                    }
                }

                // Costume parts are still queued for an actor whose main prefab is cached; only
                // the main prefab lookup is skipped.
                if (prefabTable.ContainsKey(actorData.Id))
                    continue;
                var enumerator = StorytellingTable.Instance.GetPrefabName(actorData.Id);
                if (!string.IsNullOrEmpty(enumerator))
                {
                    if (loadings.ContainsKey(enumerator) == false)
                    {
                        loadings.Add(enumerator, actorData.Id);
                        loadList.Add(enumerator);
                    }
                }
            }
        }
        // With nothing pending, the scene plays synchronously inside OnCreate. Otherwise the last
        // OnLoadDone callback starts it.
        if (loadings.Count == 0)
        {
            this.OnLoadFinished();
        }
        else
        {
            //! Load all
            foreach (var prefabName in loadList)
            {
                ResourceManager.LoadAsync(prefabName, new ResourceManager.LoadAsyncEvent(OnLoadDone));
            }
        }
    }

    /// <summary>
    /// Makes the popup active, fades the panel in, then plays the current node's entries.
    /// </summary>
    void OnLoadFinished()
    {
        if (waitLoading != null)
        {
            waitLoading.Dispose();
            waitLoading = null;
        }
        this.gameObject.SetActive(true);
        _panel.FadeIn();
        isPlaying = true;
        var nodeData = currentStorytelling.GetCurrentNode();
        OnPlayStorytellingNode(nodeData.storytellingDataList);
    }
    
    /// <summary>
    /// Ignores paths that are not pending. A result that is not a GameObject is still removed from
    /// loadings, so the scene starts once every request has answered.
    /// </summary>
    void OnLoadDone(string path, UnityEngine.Object obj)
    {
        if (!loadings.ContainsKey(path)) return;
        var actorID = 0;
        GameObject gameObject = obj as GameObject;
        if (gameObject != null && loadings.TryGetValue(path, out actorID))
        {
            this.prefabTable[actorID] = gameObject;
        }
        loadings.Remove(path);
        if (loadings.Count == 0)
        {
            this.OnLoadFinished();
        }
    }

    #endregion
    
    /// <summary>
    /// Back or cancel input counts as a decline and sends the cancel request.
    /// </summary>
    public override void OnCancel()
    {
        OnDecline();
    }
}
