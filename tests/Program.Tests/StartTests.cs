using System;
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
    // The start as a player goes through it (host/): the Authenticate scene, a guest's sign-in, the main scene's
    // loading screen, and a touch to the lobby, against the game server stand-in on a free port of this machine.
    public class StartTests
    {
        [Fact]
        public void A_guest_signs_in_reaches_the_lobby_and_the_next_start_signs_in_as_the_same_member()
        {
            Player.Reset();
            string device = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
            Player.PersistentDataPath = device;
            int port = FreePort();
            Server server = new Server(GameState.Load(Path.Combine(Start.Folder, "..", "stubs", "GameServer", "seed.json"), null), port);
            server.Start();
            new Thread(server.Run) { IsBackground = true }.Start();
            try
            {
                // The device played before as the seed member's guest: it keeps that guest's id.
                CommonUtil.SetGuestUserId("seed-guest-1001");

                StartGame(port);
                Assert.True(RunUntil(() => Active("Guest")), Screen());
                Player.Tap("Guest");
                Assert.True(RunUntil(() => Active("TouchToStart")), Screen());
                Player.Tap("TouchToStart");
                Assert.True(RunUntil(() => Active("MainPanel")), Screen());
                // The top menu's common menu shows the player (the Menu button opens it).
                Player.Tap("Menu");
                Assert.True(RunUntil(() => Screen().Contains("\"Lv.")), Screen());
                string lobby = Screen();
                Assert.Contains("\"Ironfist\"", lobby);
                Assert.Contains("\"Lv.3\"", lobby);
                Assert.Contains("5000", lobby.Replace(",", ""));

                // A second start signs in with the game token of the first: the loading screen, then the same lobby.
                Player.Reset();
                Player.PersistentDataPath = device;
                StartGame(port);
                Assert.True(RunUntil(() => Active("TouchToStart")), Screen());
                Player.Tap("TouchToStart");
                Assert.True(RunUntil(() => Active("MainPanel")), Screen());
                Player.Tap("Menu");
                Assert.True(RunUntil(() => Screen().Contains("\"Lv.")), Screen());
                Assert.Contains("\"Ironfist\"", Screen());
            }
            finally
            {
                server.Stop();
            }
        }

        // The host's start, with the device's host table and the game server's address on the test's port.
        private static void StartGame(int port)
        {
            Start.Prepare();
            foreach (string host in new System.Collections.Generic.List<string>(Player.Hosts.Keys))
            {
                Player.Hosts[host] = "127.0.0.1:" + port;
            }
            Settings<Configuration>.Instance.serverPort = port;
            Player.LoadFirstScene("Authenticate");
            Player.Settle();
        }

        private static bool Active(string name)
        {
            GameObject go = Player.FindTarget(name);
            return go != null && go.activeInHierarchy;
        }

        // Lets the game run until the condition holds (at most a minute of game time).
        private static bool RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 60 && !condition(); i++)
            {
                Player.Settle();
            }
            return condition();
        }

        private static string Screen()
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

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
