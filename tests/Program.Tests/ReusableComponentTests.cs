using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // H3: reusable components, each where a view or a job's code puts it.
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
    }
}
