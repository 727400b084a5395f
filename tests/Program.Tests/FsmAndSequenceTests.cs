/*
 * Checks that views written as XML markup and loaded through Resources become working PlayMaker
 * state machines and uSequencer sequences, driven by Player's simulated frames and clock. LoadView
 * writes the markup to a temp folder and points Player.ResourcesPath there. The first two tests
 * reset Player, restore that path in a finally block and require Player.Errors to stay empty. The
 * last test drives a whole league fight from the lobby through Game and asserts on
 * SequenceManager, GameManager, vibration, audio and pooling state.
 */
using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.StandIn;
using WellFired;
using Xunit;

namespace Program.Tests
{
    // The project's own PlayMaker action and uSequencer event, run from the graph and the timeline of a view.
    public class FsmAndSequenceTests
    {
        /// <summary>
        /// Target of the sequence's send-message event. The Signal markup names this nested type by
        /// its full name with a plus sign, so renaming or moving it breaks that view.
        /// </summary>
        public class SignalReceiver : MonoBehaviour
        {
            /// <summary>
            /// Each received value and the clock reading at that moment are appended at the same
            /// index, so times[i] belongs to signals[i].
            /// </summary>
            public readonly List<string> signals = new List<string>();
            public readonly List<float> times = new List<float>();

            /// <summary>
            /// Private, because it is reached only by message name ('OnSignal' in the markup), not
            /// by a direct call.
            /// </summary>
            void OnSignal(string value)
            {
                signals.Add(value);
                times.Add(Time.time);
            }
        }

        /// <summary>
        /// Idle waits 0.5 s, then goes to Spawn, which creates an object at Point offset by
        /// (0,1,0), stores it in 'spawned', and then finishes into Done.
        /// </summary>
        private const string Spawner =
            "<GameObject name='Spawner'>" +
            "  <GameObject name='Point'><Transform localPosition='1,0,2'/></GameObject>" +
            "  <PlayMakerFSM fsmName='Spawn'>" +
            "    <Variables><GameObject name='spawned'/></Variables>" +
            "    <State name='Idle' start='true'>" +
            "      <Action type='Wait' time='0.5' finishEvent='FINISHED'/>" +
            "      <Transition event='FINISHED' to='Spawn'/>" +
            "    </State>" +
            "    <State name='Spawn'>" +
            "      <Action type='CreateEmptyObject' spawnPoint='Point' position='0,1,0' storeObject='var:spawned'/>" +
            "      <Transition event='FINISHED' to='Done'/>" +
            "    </State>" +
            "    <State name='Done'/>" +
            "  </PlayMakerFSM>" +
            "</GameObject>";

        /// <summary>
        /// A 2-second sequence whose one event, at 1 s, sends the string 'go' to Receiver's
        /// OnSignal.
        /// </summary>
        private const string Signal =
            "<GameObject name='Signal'>" +
            "  <USSequencer duration='2'/>" +
            "  <GameObject name='Receiver'><Component type='Program.Tests.FsmAndSequenceTests+SignalReceiver'/></GameObject>" +
            "  <GameObject name='Timeline'>" +
            "    <USTimelineContainer affectedObject='Receiver'/>" +
            "    <GameObject name='Event'>" +
            "      <USSendMessageStringEvent fireTime='1' receiver='Receiver' action='OnSignal' valueToSend='go'/>" +
            "    </GameObject>" +
            "  </GameObject>" +
            "</GameObject>";

        /// <summary>
        /// Each call overwrites name.xml in the shared folder, so the last markup written under a
        /// name is the one loaded. Callers must restore Player.ResourcesPath afterwards.
        /// </summary>
        private static GameObject LoadView(string name, string xml)
        {
            string folder = Path.Combine(Path.GetTempPath(), "fsm-sequence-views");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".xml"), xml);
            Player.ResourcesPath = folder;
            return Resources.Load<GameObject>(name);
        }

        [Fact]
        public void A_state_machine_from_a_view_runs_the_projects_CreateEmptyObject_after_its_wait()
        {
            Player.Reset();
            // The path is saved after Reset, so the finally block returns it to the reset value,
            // not to whatever LoadView set.
            string resources = Player.ResourcesPath;
            try
            {
                Player.LoadFirstScene("test");
                GameObject view = LoadView("Spawner", Spawner);
                GameObject first = Object.Instantiate(view);
                // The second instance sits at (10,0,0), so its Point resolves to (11,0,2) in world
                // space.
                GameObject second = Object.Instantiate(view, new Vector3(10f, 0f, 0f), Quaternion.identity);
                PlayMakerFSM fsm = second.GetComponent<PlayMakerFSM>();

                // At 0.3 s the 0.5 s wait has not elapsed, so the machine is still in Idle and
                // nothing has been stored.
                Player.RunFor(0.3f);
                Assert.Equal("Idle", fsm.ActiveStateName);
                Assert.Null(fsm.FsmVariables.GetFsmGameObject("spawned").Value);

                // At 0.7 s in total the wait has ended, and Spawn has run and finished within the
                // same span, leaving Done active with Spawn as the previous state.
                Player.RunFor(0.4f);
                Assert.Equal("Done", fsm.ActiveStateName);
                Assert.Equal("Spawn", fsm.Fsm.PreviousActiveState.Name);
                GameObject spawned = fsm.FsmVariables.GetFsmGameObject("spawned").Value;
                Assert.NotNull(spawned);
                // Point (11,0,2) plus the offset (0,1,0) gives (11,1,2).
                Assert.Equal(new Vector3(11f, 1f, 2f), spawned.transform.position);
                // The first instance yields (1,1,2), which shows that each instance's machine
                // stores into its own variable and offsets from its own Point.
                GameObject other = first.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmGameObject("spawned").Value;
                Assert.Equal(new Vector3(1f, 1f, 2f), other.transform.position);
                Assert.Empty(Player.Errors);
            }
            finally
            {
                Player.ResourcesPath = resources;
            }
        }

        [Fact]
        public void A_sequence_from_a_view_fires_the_projects_send_message_event_at_its_time()
        {
            Player.Reset();
            string resources = Player.ResourcesPath;
            try
            {
                Player.LoadFirstScene("test");
                GameObject go = Object.Instantiate(LoadView("Signal", Signal));
                USSequencer sequence = go.GetComponent<USSequencer>();
                SignalReceiver receiver = go.GetComponentInChildren<SignalReceiver>();
                bool finished = false;
                // The callback only raises a flag, and the final phase asserts on that flag.
                sequence.PlaybackFinished = s => finished = true;
                // Taken just before Play, so the receiver's recorded time can be measured from the
                // start of playback.
                float start = Time.time;
                sequence.Play();

                // 0.9 s is short of the 1 s fire time, so nothing may have arrived yet.
                Player.RunFor(0.9f);
                Assert.Empty(receiver.signals);
                Player.RunFor(0.2f);
                Assert.Equal(new[] { "go" }, receiver.signals);
                // The lower bound 0.99 allows for float rounding. The upper bound allows the
                // firing frame to land up to one and a half frame steps past the 1 s mark.
                Assert.InRange(receiver.times[0] - start, 0.99f, 1f + 1.5f * Player.FrameStep);

                // At about 2.1 s the 2 s sequence is over. Single confirms that the event fired
                // once and was not repeated at the end.
                Player.RunFor(1f);
                Assert.True(finished);
                Assert.False(sequence.IsPlaying);
                Assert.Single(receiver.signals);
                Assert.Empty(Player.Errors);
            }
            finally
            {
                Player.ResourcesPath = resources;
            }
        }

        // A league fight from the lobby plays the boxers' round intros (Intro_PC, then Intro_NPC: each sends the
        // game manager its gesture by USSendGameMessageEvent) before the round runs; a jab's hit plays the hit's cut-scene (Hit_Jab), whose
        // USSpawnHitEffectEvent spawns the hit effect at the hitter's hit point and USSpawnParticleEvent the target's
        // particles; the player's jab that puts the opponent down plays the punches' knock-down cut-scene (Down_Punch),
        // whose USDeviceVibrateEvent vibrates the device, USSpawnEffectEvent spawns the down's effect, USTimeScaleEvent2
        // slows the time, USAudioToolkitPlay plays the crowd and USEnableObjectEvent2 and USAttachToParentEvent2 put its
        // effect on the boxer's root bone; the opponent gets up by its AI's get-up, the time back to normal, and the
        // round runs on.
        [Fact]
        public void A_league_fight_plays_its_round_intros_and_a_knock_down_fires_its_cut_scenes_events()
        {
            using (Game game = Game.Lobby())
            {
                FightTests.StartLeagueFight(game);
                Assert.True(SequenceManager.instance.IsExist("Intro_PC") && SequenceManager.instance.IsExist("Intro_NPC"));
                USSpawnHitEffectEvent hitEffect = null;
                // The touch begins and ends at the same point.
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                // Polls for at most 40 frames. The Hit_Jab lookup is repeated every frame rather
                // than held from before the touch.
                for (int i = 0; i < 40 && (hitEffect == null || !hitEffect.isSpawned); i++)
                {
                    Player.Frame();
                    hitEffect = SequenceManager.instance.GetSequence("Hit_Jab").GetComponentInChildren<USSpawnHitEffectEvent>();
                }
                // The opponent's state name is the failure message, so a miss shows where the
                // fight stood.
                Assert.True(hitEffect.isSpawned, GameManager.enemy.stateName);
                Assert.Equal(GameManager.player, hitEffect.hitter);
                Assert.True(hitEffect.Sequence.GetComponentInChildren<USSpawnParticleEvent>().isSpawned);
                // Waits for the effect to be released and the opponent back in Idle, so the second
                // touch starts from a settled state.
                Assert.True(game.RunUntil(() => !hitEffect.isSpawned && GameManager.enemy.stateName == "Idle"), GameManager.enemy.stateName);
                // Baseline count, so that only the vibration from the knock-down is counted.
                int vibrations = Handheld.VibrationCount;
                // curDP is set to 1 before the second touch, which the following loop expects to
                // end with the opponent down.
                GameManager.enemy.curDP = 1;
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                for (int i = 0; i < 40 && !GameManager.enemy.isDown; i++)
                {
                    Player.Frame();
                }
                // The knock-down's cut-scene: slow motion, the crowd, its effect on the downed boxer's root bone (its first
                // events, fired as it starts: within a few frames of the down).
                System.Func<bool> cutScene = () => Time.timeScale < 1f && AudioController.IsPlaying("Boxer_Audience") && GameObject.Find("/Enemy/Bip001/DownEffect") != null;
                // Up to five more frames for the cut-scene's first events to take effect.
                for (int i = 0; i < 5 && !cutScene(); i++)
                {
                    Player.Frame();
                }
                // The message reports each of the three conditions separately and tells an
                // unloaded crowd clip apart from a silent one.
                Assert.True(cutScene(), "time scale " + Time.timeScale + ", the crowd " + (AudioController.GetAudioItem("Boxer_Audience") == null ? "not loaded" : AudioController.IsPlaying("Boxer_Audience") ? "playing" : "silent") + ", the effect " + (GameObject.Find("/Enemy/Bip001/DownEffect") != null ? "on the root bone" : "missing"));
                Assert.True(game.RunUntil(() => GameManager.enemy.isDown), GameManager.enemy.stateName);
                Assert.True(SequenceManager.instance.IsExist("Down_Punch"));
                // Exactly one vibration since the baseline.
                Assert.Equal(vibrations + 1, Handheld.VibrationCount);
                Assert.True(PoolExtension.IsSpawnPrefab(PoolExtension.PoolName.SkillEffect, "DownEffect_Punch"));
                // The opponent must be up again with the round running. After that, the time scale
                // must be back to exactly 1.
                Assert.True(game.RunUntil(() => !GameManager.enemy.isDown && GameManager.rounding), GameManager.enemy.stateName);
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(Player.Errors);
            }
        }
    }
}
