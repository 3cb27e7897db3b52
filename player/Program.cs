// The start program: plays Unity's part. It builds the scene, runs about 50 frames a second on
// the main thread, prints each state update, and hands the lines typed on standard input to the
// main thread as the panel's actions.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Stands in for the scene's display: prints each state update.
        /// </summary>
        private class Display : IEventListener
        {
            public void UpdateListener(string jsonData)
            {
                Console.WriteLine(jsonData);
            }
        }

        public static void Main()
        {
            Scene scene = new Scene();
            SingletonBase<RoboStatus>.Instance.AddListener(new Display());
            EngineLoop.Frame(0.02f);
            Console.WriteLine("IP: " + scene.IpText.text + " (port 65000)");

            ConcurrentQueue<string> input = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    input.Enqueue(line);
                }
                input.Enqueue("quit");
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                while (input.TryDequeue(out string line))
                {
                    if (line.Trim() == "quit")
                    {
                        scene.Controller.OnApplicationQuit();
                        return;
                    }
                    try
                    {
                        Console.WriteLine(scene.Act(line));
                    }
                    catch (Exception e)
                    {
                        // as Unity logs an exception thrown by a click, and goes on
                        Console.WriteLine(e.Message);
                    }
                }
                Thread.Sleep(20);
                EngineLoop.Frame((float)clock.Elapsed.TotalSeconds);
                clock.Restart();
            }
        }
    }
}
