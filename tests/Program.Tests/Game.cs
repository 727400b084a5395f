using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Champion.Util;
using GameServer;
using MaldivesUnity.Util;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // A game as a player runs it (host/): a fresh game server stand-in from its seed on a free port of this machine,
    // a device of its own, the start from the Authenticate scene. Lobby() signs in as the seed's member "Ironfist"
    // (its guest id on the device) and touches the loading screen: the tests begin at the lobby.
    public sealed class Game : IDisposable
    {
        public readonly Server Server;
        public readonly GameState State;
        public readonly int Port;
        public readonly string Device;

        public Game()
        {
            Player.Reset();
            Device = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
            Player.PersistentDataPath = Device;
            Port = FreePort();
            State = GameState.Load(Path.Combine(global::Start.Folder, "..", "stubs", "GameServer", "seed.json"), null);
            // No lucky mission at a league fight's start by the server's chance: a test that wants one asks for it.
            GameServer.Json.Section(State.Doc, "match")["luckyMissionRate"] = 0.0;
            Server = new Server(State, Port);
            Server.Start();
            new Thread(Server.Run) { IsBackground = true }.Start();
        }

        public static Game Lobby()
        {
            return new Game().SignIn();
        }

        // The host's start, with the device's host table and the game server's address on this game's port.
        public void Start()
        {
            // A start is a new process: no sign-in and no sign-in channel (with its guest id) kept in memory from a game
            // before.
            global::GameService.OnReset();
            MaldivesUnity.MaldivesChannelManager.Logout(null);
            // A new start is a new process: no session is held in memory (the device keeps its token).
            global::GameService.OnReset();
            // Nor the auto mode a fight before switched (a new process reads it from the device again).
            typeof(GameManager).GetField("_AutoMode", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Nor a fight a game before closed while it ran (GameManager.playing: the shop from a shortage opens over a fight).
            typeof(GameManager).GetField("_playing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            // Nor the time scales a game closed mid-fight or mid-replay left (a replay's speed).
            TimeEx.Reset();
            // Nor the opponents a league search of a game before left to be asked for next (for 100 real seconds).
            global::MatchService.ResetSearchUserListData();
            // Nor the skill levels a game before chose to buy when it went to training for the points (the skill's detail
            // popup hands them back on its next opening).
            Champion.UI.UISkillDetailPopup._abilityIncrease01 = Champion.UI.UISkillDetailPopup._abilityIncrease02 = Champion.UI.UISkillDetailPopup._abilityIncrease03 = 0;
            // Nor the platform layer's singletons (MaldivesBase): one whose request a game before closed unanswered stays
            // busy (the day's attendance stamp was never sent again).
            foreach (Type type in typeof(MaldivesUnity.MaldivesStamp).Assembly.GetTypes())
            {
                if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(MaldivesUnity.MaldivesBase<>))
                {
                    type.BaseType.GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                }
            }
            global::Start.Prepare();
            foreach (string host in new List<string>(Player.Hosts.Keys))
            {
                Player.Hosts[host] = "127.0.0.1:" + Port;
            }
            Settings<Configuration>.Instance.serverPort = Port;
            Player.LoadFirstScene("Authenticate");
            Player.Settle();
        }

        // The game started again on the same device: a new process, which holds no session in memory.
        public void Restart()
        {
            Player.Reset();
            Player.PersistentDataPath = Device;
            Start();
        }

        // The loading screen's touch, then the lobby.
        public void TouchToStart()
        {
            Assert.True(RunUntil(() => Active("TouchToStart")), Screen());
            Tap("TouchToStart");
            Assert.True(RunUntil(() => Active("MainPanel")), Screen());
        }

        public void Tap(string nameOrPath)
        {
            Assert.True(Player.Tap(nameOrPath), nameOrPath + " is not on the screen:\n" + Screen());
            Player.Settle();
        }

        // Lets the game run until the condition holds (at most a minute of game time).
        public bool RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 60 && !condition(); i++)
            {
                Player.Settle();
            }
            return condition();
        }

        // Runs until the text is on the screen; the screen is the failure's message.
        public string WaitFor(string text)
        {
            Assert.True(RunUntil(() => Screen().Contains(text)), "\"" + text + "\" not on the screen:\n" + Screen());
            return Screen();
        }

        // The fight's first round, paused: the pause answers once the round runs (after the round's count-in).
        public void PauseTheRound()
        {
            WaitFor("\"Round 1\"");
            Assert.True(RunUntil(() => Player.Tap("Pause") && Active("GiveUp")), Screen());
            WaitFor("\"Give up\"");
        }

        // The fight given up from the pause popup: the result screen.
        public string GiveUpTheFight()
        {
            PauseTheRound();
            Tap("GiveUp");
            return WaitFor("Next [button]");
        }

        public static bool Active(string name)
        {
            GameObject go = Player.FindTarget(name);
            return go != null && go.activeInHierarchy;
        }

        public static string Screen()
        {
            TextWriter output = Player.Output;
            StringWriter screen = new StringWriter();
            Player.Output = screen;
            try
            {
                Player.PrintScreen();
            }
            finally
            {
                Player.Output = output;
            }
            return screen.ToString();
        }

        public void Dispose()
        {
            Server.Stop();
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // The lobby of the seed member, who belongs to a seed clan (its master for ClanService.Master).
        public static Game LobbyInClan(long clanIdx, short position)
        {
            Game game = new Game();
            game.State.FindMember(1001).User["CLAN_IDX"] = clanIdx;
            System.Text.Json.Nodes.JsonObject clan = ClanService.Find(game.State, clanIdx);
            if (position == ClanService.Master)
            {
                clan["MasterMemberIdx"] = 1001;
            }
            GameServer.Json.List(clan, "MEMBERS").Add(new System.Text.Json.Nodes.JsonObject { ["MemberIdx"] = 1001, ["Position"] = position });
            return game.SignIn();
        }

        // The start as the seed member's device, to the lobby.
        public Game SignIn()
        {
            // The device played before as the seed member's guest: it keeps that guest's id.
            CommonUtil.SetGuestUserId("seed-guest-1001");
            Start();
            Assert.True(RunUntil(() => Active("Guest")), Screen());
            Tap("Guest");
            TouchToStart();
            return this;
        }

        // A new device signs in as a new guest, skips the intro's cut-scene and stands in the tutorial fight's first round,
        // its first step's state machine started (the frame after the round's start: its guide is up).
        public void TutorialFight()
        {
            Start();
            Assert.True(RunUntil(() => Active("Guest")), Screen());
            Tap("Guest");
            Assert.True(RunUntil(() => Active("TouchToStart")), Screen());
            Tap("TouchToStart");
            Assert.True(RunUntil(() => Active("TutorialPanel")), Screen());
            Tap("Skip");
            Assert.True(RunUntil(() => GameManager.instance.curSceneName == "TutorialFightMode" && GameManager.rounding
                && IntroTutorialManager.instance.currentinGameTutorial.GetComponent<PlayMakerFSM>().ActiveStateName != ""), Screen());
        }

        // The tutorial fight's evade step: the player evades the opponent's jab (the fight resumes after its count-down
        // in real seconds, the guide on the evade button gone) and punches out of the evade, which ends the step at once.
        public void EvadeAndCounter()
        {
            Tap("EvadeRight");
            for (int i = 0; i < 1000 && !GameManager.player.isSuccessEvade; i++)
            {
                Player.Frame();
                Thread.Sleep(5);
            }
            Assert.True(GameManager.player.isSuccessEvade, Screen());
            Assert.Null(GameObject.Find("TutorialGuide(Clone)"));
            Player.Touch(new Vector2(900, 360), new Vector2(900, 360));
            Player.RunFor(0.5f);
            Assert.False(IntroTutorialManager.instance.use, Screen());
        }
    }
}
