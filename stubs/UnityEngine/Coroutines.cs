// Stand-in for the Unity engine's coroutines (UnityEngine): Coroutine, the yield instructions the
// scripts use (null, WaitForSeconds on scaled time, WaitForSecondsRealtime, WWW and other
// CustomYieldInstructions, which run as nested IEnumerators) and the scheduler. StartCoroutine runs
// the routine at once up to its first yield; afterwards it is resumed once per frame after Update.
// Coroutines of destroyed or deactivated objects stop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_ResumeFrame;
        internal double m_ResumeTime = -1;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>A yield instruction that keeps the coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>Waits in real (unscaled) time, counted from the first check.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitTime;
        double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_WaitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                    m_WaitUntil = PlayerLoop.RealTime + m_WaitTime;
                if (PlayerLoop.RealTime < m_WaitUntil)
                    return true;
                m_WaitUntil = -1;
                return false;
            }
        }
    }

    internal static class Coroutines
    {
        // A small tolerance, so a wait of n frames' worth of seconds ends on the n-th frame.
        const double TimeEpsilon = 1E-05;

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            owner.CheckAlive();
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.m_GameObject.m_IsPrefab || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.m_GameObject.m_Name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null)
                return;
            if (ReferenceEquals(routine.m_Owner, owner))
                Finish(routine);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            for (int i = 0; i < s_Running.Count; i++)
            {
                if (ReferenceEquals(s_Running[i].m_Owner, owner))
                    Finish(s_Running[i]);
            }
        }

        internal static void Clear()
        {
            for (int i = 0; i < s_Running.Count; i++)
                s_Running[i].m_Done = true;
            s_Running.Clear();
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
        }

        /// <summary>Resumes every coroutine whose wait is over; runs once per frame after Update.</summary>
        internal static void Tick()
        {
            Coroutine[] running = s_Running.ToArray();
            for (int i = 0; i < running.Length; i++)
            {
                Coroutine co = running[i];
                if (co.m_Done)
                    continue;
                MonoBehaviour owner = co.m_Owner;
                if (owner.m_Destroyed || owner.m_GameObject.m_IsPrefab || !owner.m_GameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (!owner.m_GameObject.IsLiveActive)
                    continue;
                if (!IsReady(co))
                    continue;
                co.m_ResumeTime = -1;
                Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        static bool IsReady(Coroutine co)
        {
            if (PlayerLoop.s_FrameCount < co.m_ResumeFrame)
                return false;
            if (co.m_ResumeTime >= 0 && PlayerLoop.s_Time + TimeEpsilon < co.m_ResumeTime)
                return false;
            return true;
        }

        /// <summary>Steps the routine (and the nested routines it waits on) up to its next wait.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }

                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_ResumeFrame = PlayerLoop.s_FrameCount + 1;
                WaitForSeconds wait = yielded as WaitForSeconds;
                co.m_ResumeTime = wait != null ? PlayerLoop.s_Time + wait.m_Seconds : -1;
                return;
            }
        }
    }
}
