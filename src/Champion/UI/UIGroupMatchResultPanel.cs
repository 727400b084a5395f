/*
 * Plays the group-match result cutscene and shows the opponent's profile and rank change read from
 * the game context. OnEnter fills the widgets, hides the UI toggle and starts the sequence. Update
 * then advances the sequence manually each frame, stops it just short of its end and reveals the
 * UI once the configured delay has passed. OnOK stops the sequence and moves the group match on.
 */
using UnityEngine;
using WellFired;

namespace Champion.UI
{
	using Marlboro.MatchBot;

	public class UIGroupMatchResultPanel : UIPanelActivity
	{
    	[SerializeField]
    	private string sequenceName;

    	[SerializeField]
    	private OpponentPreviewInfo opponentInfo;

    	[SerializeField]
    	private OpponentPreviewRankingChange opponentRanking;

    	[SerializeField]
    	private UIToggle toggleUI;

    	[SerializeField]
    	private float sequencerStartTime;

    	[SerializeField]
    	private float uiShowDelay;

    	USSequencer sequencer;
    	bool playing;

    	public override void OnEnter()
    	{
    		base.OnEnter();

    		var context = MonoSingleton<GameManager>.instance.GetContext();
    		var profile = context.GetValue<MatchUserProfile>("PROFILE");
    		var prevRanking = context.GetValue<Marlboro.DivisionLeague.DivisionRankingProfileData>("PREV_RANKING");
    		var ranking = context.GetValue<Marlboro.DivisionLeague.DivisionRankingProfileData>("CUR_RANKING");

    		if(opponentInfo != null)
    		{
    			if(profile != null && ranking != null)
    			{
    				// The profile's score is replaced with the latest ranking score before Init,
    				// so the info shows the post-match value.
    				profile.SCORE = ranking.SCORE;
    			}			
    			opponentInfo.Init(profile);
    		}

    		if(opponentRanking != null && prevRanking != null && ranking != null)
    		{
    			opponentRanking.Set(prevRanking.Tierrank, ranking.Tierrank);
    		}

    		if(toggleUI != null)
    		{
    			toggleUI.value = false;
    		}

    		PlaySequence();
    	}

    	public override void OnExit()
    	{
    		base.OnExit();
    		EffectObject.DespawnAll();
    	}

    	void PlaySequence()
    	{
    		MonoSingleton<GameCamera>.instance.isFollowing = false;
    		// Camera following is switched off first so the sequence controls the view;
    		// PlayMode.StopAll stops other sequences.
    		string token = MonoSingleton<SequenceManager>.instance.Play(sequenceName, GameManager.player, GameManager.enemy, 0f, 0f, UnityEngine.PlayMode.StopAll);
    		sequencer = MonoSingleton<SequenceManager>.instance.GetSequence(sequenceName);
    		if(sequencer != null)
    		{
    			sequencer.RunningTime = sequencerStartTime;
    		}

    		// The component is enabled only when a sequencer was found, so Update drives playback
    		// only in that case.
    		enabled = (sequencer != null);
    	}

    	private void Update()
    	{
    		if(sequencer == null)
    		{
    			return;
    		}

    		float nextTime = sequencer.RunningTime + Time.deltaTime;
    		if(nextTime < sequencer.Duration)
    		{
    			sequencer.RunningTime += Time.deltaTime;
    		}
    		else
    		{
    			// The time stops just short of Duration and the component disables itself; e.g.
    			// Duration 5, RunningTime 4.98, delta 0.05 gives 5.03 ≥ 5, so RunningTime becomes
    			// max(4.98, 4.99) = 4.99.
    			sequencer.RunningTime = Mathf.Max(sequencer.RunningTime, sequencer.Duration - 0.01f);
    			enabled = false;
    		}

    		if(toggleUI != null)
    		{
    			// The UI is shown once, the first frame RunningTime reaches uiShowDelay; after the
    			// component disables itself, this check no longer runs.
    			if(!toggleUI.value && uiShowDelay <= sequencer.RunningTime)
    			{
    				toggleUI.value = true;
    			}
    		}
    	}

    	// OK Button
    	public void OnOK()
    	{
    		MonoSingleton<SequenceManager>.instance.Stop();
    		MonoSingleton<GroupMatchManager>.instance.Next();
    	}
	}
}
