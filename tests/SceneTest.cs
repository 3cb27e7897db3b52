using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

// RoboStatus, Logger, the console and port 65000 are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets the start program's scene after its first frame, a record of the state
    /// updates and the console's output; the scene quits after the test.
    /// </summary>
    public abstract class SceneTest : IDisposable, IEventListener
    {
        protected readonly Scene Scene;
        protected readonly RoboStatus Status = SingletonBase<RoboStatus>.Instance;
        protected readonly ConcurrentQueue<string> Updates = new ConcurrentQueue<string>();
        private readonly TextWriter _stdout = Console.Out;
        private readonly StringWriter _console = new StringWriter();
        private static readonly ConcurrentBag<TcpClient> Clients = new ConcurrentBag<TcpClient>();

        protected SceneTest()
        {
            Console.SetOut(this._console);
            this.Scene = new Scene();
            // motors left running by an earlier test's scene are stopped
            this.Status.UpdateMotorInstruction(Enumerable.Range(1, 3).Select(id => new System.Collections.Generic.Dictionary<string, int> {
                { "motorID", id }, { "commandID", 0 }, { "pace", 0 }, { "ticks", 0 } }).ToList());
            this.Status.AddListener(this);
            EngineLoop.Frame(0.02f);
        }

        public void UpdateListener(string jsonData)
        {
            this.Updates.Enqueue(jsonData);
        }

        public void Dispose()
        {
            // the clients close after the server, so that none of them makes it restart
            this.Scene.Controller.OnApplicationQuit();
            while (Clients.TryTake(out TcpClient client))
            {
                client.Close();
            }
            Console.SetOut(this._stdout);
        }

        protected string Logged()
        {
            lock (Console.Out)
            {
                return this._console.ToString();
            }
        }

        protected static void Frames(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds / 0.02); i++)
            {
                EngineLoop.Frame(0.02f);
            }
        }

        protected static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// A client that stays open until the scene has quit.
        /// </summary>
        protected static TcpClient Connect()
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    TcpClient client = new TcpClient("127.0.0.1", 65000) { ReceiveTimeout = 5000 };
                    Clients.Add(client);
                    return client;
                }
                catch (SocketException) when (i < 50)
                {
                    Thread.Sleep(50);
                }
            }
        }

        protected static byte[] Message(uint id, params short[] values)
        {
            byte[] message = new byte[4 + 2 * values.Length];
            BinaryPrimitives.WriteUInt32LittleEndian(message, id);
            for (int i = 0; i < values.Length; i++)
            {
                BinaryPrimitives.WriteInt16LittleEndian(message.AsSpan(4 + 2 * i), values[i]);
            }
            return message;
        }

        /// <summary>
        /// 8 outputs, 4 master values, 4 distances, 4 command ids, 4 counter resets, 3 sound values.
        /// </summary>
        protected static byte[] ExchangeData(short[] outputs, short[] distances, short[] commandIds)
        {
            return Message(3426064314u, outputs.Concat(new short[4]).Concat(distances).Concat(commandIds).Concat(new short[7]).ToArray());
        }

        protected static byte[] Ask(TcpClient client, byte[] message)
        {
            client.GetStream().Write(message);
            byte[] buffer = new byte[4096];
            int length = client.GetStream().Read(buffer);
            return buffer.Take(length).ToArray();
        }

        protected static uint Id(byte[] reply)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(reply);
        }

        protected static short Value(byte[] reply, int offset)
        {
            return BinaryPrimitives.ReadInt16LittleEndian(reply.AsSpan(offset));
        }
    }
}
