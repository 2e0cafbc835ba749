// Stand-in for Unity: coroutines and the yield instructions (WaitForSeconds, realtime, end of frame, fixed update).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A running routine; yielding one waits until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped;
        internal bool done;
        internal Coroutines.Phase phase;
        internal float resumeAt;
        internal bool realtime;
        internal object waitFor;
        internal int yieldFrame;
        internal bool yieldedAtEnd;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static Phase current = Phase.Update;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (co.owner == (object)owner)
                {
                    co.stopped = true;
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        internal static void Resume(Phase phase)
        {
            current = phase;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.stopped || co.done || !co.owner || !co.owner.go.liveActive)
                {
                    End(co);
                }
                else if (co.phase == phase && Ready(co))
                {
                    Step(co);
                }
            }
            current = Phase.Update;
        }

        private static bool Ready(Coroutine co)
        {
            if (co.phase == Phase.EndOfFrame)
            {
                return co.yieldFrame < Time.frameCount || !co.yieldedAtEnd;
            }
            if (co.yieldFrame >= Time.frameCount)
            {
                return false;
            }
            if (co.waitFor is Coroutine other)
            {
                return other.done || other.stopped;
            }
            if (co.waitFor is AsyncOperation op)
            {
                return op.isDone;
            }
            if (co.resumeAt > 0f)
            {
                return (co.realtime ? Time.realtimeSinceStartup : Time.time) >= co.resumeAt;
            }
            return true;
        }

        private static void End(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        // Runs the routine to its next yield and records what it waits for; nested routines run inline.
        private static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    End(co);
                    return;
                }
                if (co.stopped)
                {
                    End(co);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        End(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.phase = Phase.Update;
                co.resumeAt = 0f;
                co.realtime = false;
                co.waitFor = null;
                co.yieldFrame = Time.frameCount;
                co.yieldedAtEnd = current == Phase.EndOfFrame;
                if (y is WaitForSeconds ws)
                {
                    co.resumeAt = Time.time + ws.seconds;
                }
                else if (y is WaitForSecondsRealtime wr)
                {
                    co.resumeAt = Time.realtimeSinceStartup + wr.seconds;
                    co.realtime = true;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.phase = Phase.EndOfFrame;
                }
                else if (y is WaitForFixedUpdate)
                {
                    // The routine resumes at the single fixed pass HostLoop.Frame makes each
                    // frame. Unity runs as many fixed steps as fixedDeltaTime fits into a frame,
                    // which can be none or several.
                    co.phase = Phase.Fixed;
                }
                else
                {
                    co.waitFor = y;
                }
                return;
            }
        }
    }
}
