// Stand-in for the Unity engine, which cannot run here: the frame loop, time and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's frame loop: each frame moves time on, runs the pending Starts, then the coroutines.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static double time;

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            time += deltaTime;
            Time.deltaTime = deltaTime;

            while (pendingStarts.Count > 0)
            {
                var starting = pendingStarts.ToList();
                pendingStarts.Clear();
                foreach (var behaviour in starting)
                {
                    behaviour.RunStart();
                }
            }

            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.IsReady)
                {
                    coroutine.MoveNext();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                RunFrame(deltaTime);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Zero until the first frame.
        /// </summary>
        public static float time => (float)EngineLoop.time;

        public static float deltaTime { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Resumes on a later frame: after null at once, after WaitForSeconds once the time has passed, after a
    /// Coroutine or IEnumerator once it has finished.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waitingFor;
        int yieldFrame;
        double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsReady => EngineLoop.frameCount > yieldFrame && waitingFor switch
        {
            WaitForSeconds => EngineLoop.time >= resumeTime - 1e-6,
            Coroutine child => child.done,
            _ => true,
        };

        internal void MoveNext()
        {
            if (!routine.MoveNext() || done)
            {
                done = true;
                return;
            }

            yieldFrame = EngineLoop.frameCount;
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds wait)
            {
                resumeTime = EngineLoop.time + wait.seconds;
            }
            else if (waitingFor is IEnumerator nested)
            {
                waitingFor = owner.StartCoroutine(nested);
            }
        }
    }
}
