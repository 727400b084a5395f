using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // Reusable components, each where a view or the game's code puts it.
    public class ReusableComponentTests
    {
        public class Receiver : MonoBehaviour
        {
            public readonly List<GameObject> calls = new List<GameObject>();

            void OnRepeat(GameObject sender)
            {
                calls.Add(sender);
            }
        }

        [Fact]
        public void A_held_press_repeats_its_message_until_release()
        {
            Player.Reset();
            Player.LoadFirstScene("test");
            GameObject target = new GameObject("target");
            Receiver receiver = target.AddComponent<Receiver>();
            GameObject button = new GameObject("button");
            UIPressButtonMessage message = button.AddComponent<UIPressButtonMessage>();
            message.target = target;
            message.functionName = "OnRepeat";

            Player.Tap("button");
            Assert.Single(receiver.calls);

            button.SendMessage("OnPress", true);
            Player.RunFor(0.4f);
            Assert.Equal(2, receiver.calls.Count);
            Player.RunFor(0.5f);
            int held = receiver.calls.Count;
            Assert.True(held > 10, "repeats while held: " + held);

            button.SendMessage("OnPress", false);
            Player.RunFor(0.5f);
            Assert.Equal(held, receiver.calls.Count);
            Assert.Same(button, receiver.calls[0]);
            Assert.Empty(Player.Errors);
        }

        // The intro tutorial fight's steps run their tutorial actions: the jab step's guide text on the round
        // panel's slot, the jab's hit logged, a boxer beaten down to a third of its DP refilled; the opponent's jab stops the fight with a guide
        // on the evade button until the player evades; the guide goes and the step waits for a punch out of the evade.
        [Fact]
        public void The_tutorial_fight_guides_the_jab_refills_a_beaten_boxer_and_pauses_for_the_evade()
        {
            using (Game game = new Game())
            {
                game.TutorialFight();
                Assert.Equal("Tap the ring!", GameObject.Find("TutorialText(Clone)").GetComponentInChildren<UILabel>().text);
                GameManager.player.curDP = GameManager.player.maxHP * 0.2f;
                Assert.True(game.RunUntil(() => GameManager.player.normalizeDP > 0.9f), "dp " + GameManager.player.normalizeDP);
                Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
                Assert.True(game.RunUntil(() => IntroTutorialManager.instance.currentinGameTutorial.name == "Evade"), Game.Screen());
                Assert.Contains(Firebase.Analytics.FirebaseAnalytics.Events, e => e.Key == "funnel_tutorial_control_jab");
                Assert.True(game.RunUntil(() => GameObject.Find("TutorialGuide(Clone)") != null), Game.Screen());
                Assert.True(GameManager.paused);
                Assert.Null(GameObject.Find("TutorialText(Clone)"));
                Assert.False(InputManager.instance.IsBackInputActivation);
                game.EvadeAndCounter();
                Assert.True(game.RunUntil(() => GameManager.instance.curSceneName == "TutorialOutro"), Game.Screen());
                Assert.Empty(Player.Errors);
            }
        }
    }
}
