// A plain stand-in for the Unity engine (UnityEngine): only the members that the scripts in src/
// call, and the frame loop that Unity runs for them. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Marks a field that the scene sets when it is loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        /// <summary>
        /// Writes the message as one line to standard output, standing in for Unity's console.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        /// <summary>
        /// The length of the current frame in seconds.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            this.Seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine; yielding it makes the caller wait until it has ended.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly IEnumerator Routine;
        internal float WaitLeft;
        internal Coroutine Awaited;
        internal bool Done;

        internal Coroutine(IEnumerator routine)
        {
            this.Routine = routine;
        }
    }

    public class GameObject
    {
        private readonly List<MonoBehaviour> _components = new List<MonoBehaviour>();

        public T GetComponent<T>() where T : class
        {
            foreach (MonoBehaviour component in this._components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T();
            this._components.Add(component);
            EngineLoop.Behaviours.Add(component);
            return component;
        }
    }

    public class MonoBehaviour
    {
        internal bool Started;

        /// <summary>
        /// Runs the coroutine at once up to its first yield; the frames resume it from there.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            EngineLoop.Step(coroutine);
            if (!coroutine.Done)
            {
                EngineLoop.Coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    /// <summary>
    /// The engine's loop as Unity runs it: each frame calls Start once for each new behaviour,
    /// then Update, then resumes each running coroutine whose wait is over.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>
        /// Drops the loaded scene's behaviours and coroutines, as loading a new scene does.
        /// </summary>
        public static void Reset()
        {
            Behaviours.Clear();
            Coroutines.Clear();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.Started)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (coroutine.Awaited != null)
                {
                    if (!coroutine.Awaited.Done)
                    {
                        continue;
                    }
                }
                else if ((coroutine.WaitLeft -= deltaTime) > 0)
                {
                    continue;
                }
                Step(coroutine);
                if (coroutine.Done)
                {
                    Coroutines.Remove(coroutine);
                }
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                coroutine.Done = true;
                return;
            }
            object yielded = coroutine.Routine.Current;
            coroutine.Awaited = yielded as Coroutine;
            coroutine.WaitLeft = yielded is WaitForSeconds wait ? wait.Seconds : 0;
        }

        private static void Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method = behaviour.GetType().GetMethod(name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
