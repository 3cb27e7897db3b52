/*
 * Acts as the TCP client of the server that the scene starts, exchanging binary messages: a
 * little-endian 32-bit id followed by 16-bit values. Replies are checked for their id, length and
 * fields, together with the JSON updates and the console log. The tests cover the status query,
 * the online commands, data exchange that moves the arm, and unsupported ids, which get no reply.
 * They also cover the panel's disconnect, after which the server listens again, and quitting,
 * which stops it for good.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Controller;
using Xunit;

namespace Tests
{
    /// <summary>
    /// ROBO Pro's side: a real TCP client on 127.0.0.1:65000.
    /// </summary>
    public class ProtocolTests : SceneTest
    {
        /// <summary>
        /// Four zero values for the distances or command ids when a test does not use them.
        /// </summary>
        private static readonly short[] None = new short[4];

        [Fact]
        public void Start_ListensAndShowsTheAddress()
        {
            // The address shown on the panel must parse as IPv4.
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(this.Scene.IpText.text).AddressFamily);
            TcpClient client = Connect();
            Assert.True(client.Connected);
        }

        [Fact]
        public void QueryStatus_RepliesNameAndVersion()
        {
            TcpClient client = Connect();
            // The reply is 24 bytes: a 4-byte id, a 16-byte name padded with NULs, and a 4-byte
            // value that is compared as it stands.
            byte[] reply = Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus));
            Assert.Equal(24, reply.Length);
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_QueryStatus, Id(reply));
            Assert.Equal("TX2013".PadRight(16, '\0'), Encoding.ASCII.GetString(reply, 4, 16));
            Assert.Equal(67240960u, BitConverter.ToUInt32(reply, 20));
        }

        [Fact]
        public void StartOnlineUpdateConfigAndStopOnline_ReplyTheirIds()
        {
            TcpClient client = Connect();
            // Besides its reply, StartOnline sends the online 1 update to listeners.
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_StartOnline, Id(Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_StartOnline))));
            Assert.Contains("[{\"online\":1}]", this.Updates);
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_UpdateConfig, Id(Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_UpdateConfig))));
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_StopOnline, Id(Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_StopOnline))));

            // When the client closes, the robot goes offline and the server listens again.
            client.Close();
            // The server notices the close on its own thread, so this polls for up to about 5 s
            // before reconnecting.
            WaitFor(() => this.Updates.Contains("[{\"online\":0}]"));
            TcpClient next = Connect();
            Assert.Equal(24, Ask(next, Message((uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus)).Length);
            // the new server answers before RestartServer, on the old server's thread, has stored
            // it; a quit before that would shut the old one down again
            System.Threading.Thread.Sleep(200);
        }

        [Fact]
        public void ExchangeData_MovesTheArmAndRepliesTheStoppedMotorsCommandId()
        {
            TcpClient client = Connect();
            // vertical down at pace 300 for 30 ticks as command 7, pump and valve on
            byte[] move = ExchangeData(new short[] { 0, 0, 300, 0, 0, 0, 512, 512 }, new short[] { 0, 30, 0, 0 }, new short[] { 0, 7, 0, 0 });
            // The motor is still moving, so the value at offset 46 is 0.
            byte[] reply = Ask(client, move);
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_ExchangeData, Id(reply));
            Assert.Equal(300, this.Status.GetMotorPace(2));
            Assert.Contains("[{\"pumpID\":1,\"state\":1}]", this.Updates);
            Assert.Contains("[{\"valveID\":1,\"state\":1}]", this.Updates);
            Assert.Equal(0, Value(reply, 46));

            Frames(0.2);
            // After 0.2 s the axis has covered its 30 ticks and stopped, so the same message now
            // returns command id 7 at offset 46 and the switch is no longer triggered.
            Assert.Equal(30, this.Scene.Simulation.GetPosition(2), 3);
            reply = Ask(client, move);
            Assert.Equal(7, Value(reply, 46));
            Assert.False(this.Status.GetTriggerStatus(2));
        }

        [Fact]
        public void ExchangeData_ReportsASwitchOnlyWhileItsMotorMovesTowardIt()
        {
            TcpClient client = Connect();
            // Motor 1 starts on its switch; the value at offset 4 is 0 when driven through output
            // 0 and 1 when driven through output 1.
            byte[] away = Ask(client, ExchangeData(new short[] { 200, 0, 0, 0, 0, 0, 0, 0 }, None, None));
            byte[] toward = Ask(client, ExchangeData(new short[] { 0, 200, 0, 0, 0, 0, 0, 0 }, None, None));
            Assert.True(this.Status.GetTriggerStatus(1));
            Assert.Equal(0, Value(away, 4));
            Assert.Equal(1, Value(toward, 4));
        }

        [Theory]
        [InlineData((uint)FtIF2013CommandId.ftIF2013CommandId_ExchangeDataCmpr, "not been implemented")]
        [InlineData(12345u, "Unknown CommandId")]
        public void UnsupportedOrUnknownId_IsLoggedWithoutReplyAndTheConnectionGoesOn(uint id, string logged)
        {
            TcpClient client = Connect();
            // Neither id gets a reply, so the test only writes and then waits for the error log;
            // the QueryStatus that follows proves the connection still works.
            client.GetStream().Write(Message(id));
            WaitFor(() => this.Logged().Contains("[Error] "));
            Assert.Contains(logged, this.Logged());
            byte[] reply = Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus));
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_QueryStatus, Id(reply));
        }

        [Fact]
        public void Disconnect_SendsStopOnlineAndRestartsTheServer()
        {
            TcpClient client = Connect();
            Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_StartOnline));
            // Pressing disconnect pushes a bare 4-byte StopOnline to the client without being
            // asked, marks the robot offline, and leaves room for a new client.
            Assert.Equal("disconnect pressed", this.Scene.Act("disconnect"));
            byte[] reply = new byte[8];
            Assert.Equal(4, client.GetStream().Read(reply));
            Assert.Equal((uint)ftIF2013ResponseId.ftIF2013ResponseId_StopOnline, Id(reply));
            Assert.Equal("[{\"online\":0}]", this.Updates.Last());
            TcpClient next = Connect();
            Assert.Equal(24, Ask(next, Message((uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus)).Length);
        }

        [Fact]
        public void Quit_ShutsTheServerDownForGood()
        {
            TcpClient client = Connect();
            Ask(client, Message((uint)FtIF2013CommandId.ftIF2013CommandId_QueryStatus));
            // After quitting, the open client reads end of stream, and 200 ms later new
            // connections are refused.
            this.Scene.Controller.OnApplicationQuit();
            Assert.Equal(0, client.GetStream().Read(new byte[8]));
            System.Threading.Thread.Sleep(200);
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", 65000));
        }
    }
}
