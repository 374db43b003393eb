// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds(Realtime), WaitUntil, WaitWhile,
// WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction and AsyncOperation; resumed by EngineLoop each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>Base of the engine's asynchronous operations; the stand-in that runs the work calls Complete() on the main thread.</summary>
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        public bool isDone { get; private set; }
        /// <summary>
        /// In Unity progress is read-only and the engine finishes the operation. Here progress has
        /// a public setter and Complete is public, so any code can report progress or finish the
        /// operation.
        /// </summary>
        public float progress { get; set; }
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        /// <summary>Marks the operation done (progress 1) and raises completed.</summary>
        public void Complete()
        {
            if (isDone) return;
            isDone = true;
            progress = 1f;
            var c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Time, EndOfFrame, Routine, Async }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Wait wait;
        int waitFrame;
        float resumeAt;
        object waitOn;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine(owner, routine) { methodName = methodName };
            owner.coroutines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Run();
            return c;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Whether the wait is over in this phase of the frame (endOfFrame: the WaitForEndOfFrame phase).</summary>
        internal bool Ready(bool endOfFrame)
        {
            switch (wait)
            {
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.Frame: return !endOfFrame && Time.frameCount > waitFrame;
                case Wait.Time: return !endOfFrame && Time.frameCount > waitFrame && Time.time >= resumeAt - 1e-4f;
                case Wait.Routine: return !endOfFrame && ((Coroutine)waitOn).done;
                default: return !endOfFrame && ((AsyncOperation)waitOn).isDone;
            }
        }

        internal void Run()
        {
            while (!done)
            {
                if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                waitFrame = Time.frameCount;
                waitOn = y;
                switch (y)
                {
                    case IEnumerator e: stack.Push(e); continue;
                    case WaitForSeconds w: wait = Wait.Time; resumeAt = Time.time + w.seconds; break;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; break;
                    case Coroutine c: wait = c.done ? Wait.Frame : Wait.Routine; break;
                    case AsyncOperation _: wait = Wait.Async; break;
                    default: wait = Wait.Frame; break;
                }
                return;
            }
        }
    }
}
