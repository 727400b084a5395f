/*
 * Runs one packet against a local HTTP server and checks what reaches each side. The test picks a
 * free loopback port, serves a single canned JSON answer from a worker thread, and points the
 * game's server URL at that port. It then sends a packet through MaldivesUnityController with a
 * listener that stores the result and the answer. Once the player settles, it checks the request
 * the server received (method, path, body fields) and what the callback received.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Champion.Util;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    // The platform layer: a request through MaldivesUnityController reaches the game server and its answer
    // comes back to the caller.
    public class PlatformTests
    {
        [Fact]
        public void A_packet_is_posted_to_its_action_and_the_answer_reaches_the_callback()
        {
            Player.Reset();
            // Binding to port 0 lets the OS choose a free port, and stopping the probe at once
            // leaves that port for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            string method = null, path = null, body = null;
            // This handles exactly one request, so method, path and body are read only after
            // serving.Wait.
            Task serving = Task.Run(() =>
            {
                HttpListenerContext context = server.GetContext();
                method = context.Request.HttpMethod;
                path = context.Request.Url.AbsolutePath;
                body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes("{\"RESULT_CODE\":0,\"MISSION_DATA\":{\"MISSION_ID\":351,\"MISSION_VALUE\":100}}");
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            });

            try
            {
                // This must come before SendPacket so the request is sent to the local server.
                Settings<Configuration>.Instance.SetServerUrl("http://127.0.0.1:" + port);
                JsonData json = new JsonData();
                json["MISSION_ID"] = 351;
                json["MISSION_VALUE"] = 100;
                MaldivesResult result = null;
                JsonData ack = null;
                MaldivesUnityController.Instance.SendPacket("DailyMission/RequestUpdateDailyMission", json,
                    new MaldivesWWW.ResultListener((MaldivesResult r, JsonData req, JsonData a) => { result = r; ack = a; }));

                Player.Settle(10f);

                // Waiting at most one second returns false when no request ever arrived.
                Assert.True(serving.Wait(1000));
                Assert.Equal("POST", method);
                Assert.Equal("/DailyMission/RequestUpdateDailyMission", path);
                JsonData sent = JsonMapper.ToObject(body);
                Assert.Equal(351, (int)sent["MISSION_ID"]);
                Assert.Equal(100, (int)sent["MISSION_VALUE"]);
                // The controller adds SESSION_KEY and MEMBER_IDX beyond the two fields the test
                // set.
                Assert.True(sent.ContainsKey("SESSION_KEY"));
                Assert.Equal(GameService.memberIdx, (long)sent["MEMBER_IDX"]);

                Assert.NotNull(result);
                Assert.True(result.isSuccess);
                Assert.Equal(351, (int)ack["MISSION_DATA"]["MISSION_ID"]);
                // Zero pending tasks shows the answered request was cleared from the controller.
                Assert.Equal(0, MaldivesUnityController.Instance.TaskCount);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                server.Close();
            }
        }
    }
}
