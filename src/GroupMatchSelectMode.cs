/*
 * Lets the player pick a group match opponent. On entry it spawns one off-screen actor per group
 * member and dresses each one whenever profiles update; the chosen member index is kept in
 * Selection. Starting the match needs a selection and asks the group match manager to start. On
 * success it turns the chosen profile into the searched opponent data before the base match flow
 * continues. Leaving or destroying the mode destroys the actors, and leaving also removes the
 * profile handler.
 */
using Champion.Network;
using Champion.SceneManagement;
using Marlboro;
using Marlboro.MatchBot;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using UnityEngine;

public class GroupMatchSelectMode : MatchWaitMode
{
    /// <summary>
    /// Member index of the chosen opponent, or null until one is picked or after ResetSelection.
    /// </summary>
    public long? Selection { get; private set; }

    Character[] boxers;
    GameObject[] targets;

    protected override GameType FightMode { get { return GameType.GroupMatchFight; } }

    public GroupMatchSelectMode() : base(GameType.GroupMatchSelect) { }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        MemoryManager.UnloadAll();
        CreateBoxers();

        GroupMatchManager.instance.OnProfileUpdate += OnProfileUpdate;
        GroupMatchManager.instance.RefreshProfiles();

        if (DivisionLeagueManager.instance.NotifyTierChange)
        {
            // Subscribes only when a tier change is pending; the handler unsubscribes itself on
            // its first call.
            GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
        }
    }

    void OnSceneChangeEnd(GameSceneData scene)
    {
        if (GameManager.available)
        {
            GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        }

        if (DivisionLeagueManager.instance.NotifyTierChange)
        {
            DivisionLeagueManager.instance.ShowTierChangePopup();
        }
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();

        DestroyBoxers();

        if (GroupMatchManager.available)
        {
            GroupMatchManager.instance.OnProfileUpdate -= OnProfileUpdate;
        }
    }

    private void CreateBoxers()
    {
        // Skips creation when actors already exist, so re-entering without leaving does not spawn
        // duplicates.
        if (targets != null && targets.Length > 0)
            return;

        var count = GroupMatchManager.instance.UserCount;
        var prefab = ResourceManager.Load<GameObject>(@"prefabs/GroupMatchActor");
        // Actors start far from the scene, 1000 units apart on x: with three members they sit at x
        // = 0, 1000 and 2000.
        Vector3 offset = new Vector3(0, 2000f, 1000f);

        boxers = new Character[count];
        targets = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            var go = GameObjectUtils.InstanceObject(prefab);
            go.transform.position = offset;
            // Kept across scene loads; DestroyBoxers removes them explicitly.
            GameObject.DontDestroyOnLoad(go);

            var boxer = go.GetComponentInChildren<Character>();
            boxer.gameObject.SetActive(false); // hide immediately.

            // Idle animation names are numbered from 01, so index 0 gets
            // GroupMatchTargetSelect_Idle01.
            PlayMakerUtils.SetVariable(boxer.fsm, "animIdle", string.Format("{0}{1:00}", "GroupMatchTargetSelect_Idle", i + 1));

            var helper = go.GetComponentInChildren<RenderTextureHelper>();
            if (helper != null)
            {
                // Render texture names are numbered from 0, so index 0 is GroupMatchTarget0.
                helper.Rename(string.Format("{0}{1}", "GroupMatchTarget", i));
            }

            targets[i] = go;
            boxers[i] = boxer;

            offset.x += 1000;
        }
    }

    void DestroyBoxers()
    {
        if (targets != null)
        {
            foreach (var item in targets)
            {
                GameObjectUtils.SafeDestroy(item);
            }
        }

        targets = null;
        boxers = null;
    }

    void OnProfileUpdate()
    {
        if (boxers == null)
            return;

        // For each member, reactivates the actor, applies costumes, glove and gear options, then
        // replays its selected state from Selection.
        int count = GroupMatchManager.instance.UserCount;
        for (int i = 0; i < count; i++)
        {
            var profile = GroupMatchManager.instance.Get(i);
            var boxer = boxers[i];
            if (boxer == null)
                continue;

            boxer.gameObject.SetActive(true);
            GameItemManager.ApplyCostumes(boxer, profile.Costumes);
            GameItemManager.instance.ApplyGlove(boxer, profile.GetOutfitGear());
            GameItemManager.instance.ApplyGearOptions(boxer, profile.GearItems);

            bool selected = Selection != null && Selection == profile.MemberIdx;
            SetSelected(boxer, selected);
        }
    }

    public void OnTargetSelected(int index, bool selected)
    {
        // Deselecting only plays the deselect animation; Selection keeps its previous value.
        if (selected)
        {
            var profile = GroupMatchManager.instance.Get(index);
            if (profile != null)
            {
                // update selection data
                this.Selection = profile.MemberIdx;
            }
        }

        var boxer = GetBoxer(index);
        SetSelected(boxer, selected);
    }

    public void ResetSelection()
    {
        Selection = null;
    }

    private void SetSelected(Character boxer, bool selected)
    {
        if (boxer != null)
        {
            var command = selected ? "select" : "deselect";
            boxer.SendFsmEvent(command);
        }
    }

    Character GetBoxer(int index)
    {
        if (boxers != null && index >= 0 && index < boxers.Length)
        {
            return boxers[index];
        }
        return null;
    }

    public override void RequestMatchStart()
    {
        // Without a selection the request is ignored.
        if (!Selection.HasValue)
            return;
        base.RequestMatchStart();
    }

    protected override void StartMatch()
    {
        GroupMatchManager.instance.StartGame(Selection.Value, (result, ack) =>
            {
                if (result.isSuccess)
                {
                    OnStartMatchSuccess();
                    MatchService.ApplyPlayData(ack);
                }
                else
                {
                    OnStartMatchFail(result);
                }
            }
        );
    }

    protected override void OnStartMatchSuccess()
    {
        // Looks up the profile by the selected member index and converts it into NPC-style
        // opponent data.
        var profile = GroupMatchManager.instance.Get(Selection.Value);
        var data = MatchService.MakeNpcData(profile);
        GameManager.instance.searchedData = data;
        ReplayService.matchTargetProfile = profile;

        var ranking = DivisionLeagueManager.instance.GetCurrentRanking(profile.MemberIdx);
        // The replay target's score is replaced with the current division ranking score when one
        // exists.
        if (ranking != null)
            ReplayService.matchTargetProfile.SCORE = ranking.SCORE;

        BuildOpponentData();

        // Opponent data is built before the base success handling runs.
        base.OnStartMatchSuccess();
    }

    void OnDestroy()
    {
        DestroyBoxers();
    }
}
