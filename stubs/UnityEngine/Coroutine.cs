// Stand-in for UnityEngine's coroutines (the engine is not available here): Coroutine and the
// yield instructions; a routine is resumed by the player loop when what it yielded is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each started routine runs at once to its first yield and is then kept in one shared list,
    /// which Engine.Step resumes twice a frame: after Update, and at the end of the frame. A
    /// yielded IEnumerator runs on the coroutine's own stack. A routine ends when that stack
    /// empties, when it throws, or when its owner is stopped, destroyed or inactive.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();   // nested IEnumerators
        internal bool done;
        object waitingFor;    // what the routine yielded last
        int resumeFrame;      // not before this frame
        float resumeTime;     // WaitForSeconds: not before this time
        int endOfFrame = -1;  // WaitForEndOfFrame: at the end of this frame

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.Live)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            running.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running) if (c.owner == (object)owner) c.done = true;
        }

        internal static void StopAll(GameObject go)
        {
            foreach (Coroutine c in running) if ((object)c.owner.go == go) c.done = true;
        }

        internal static void Clear() { running.Clear(); }

        /// <summary>Resumes every routine whose wait is over: the normal pass after Update, or
        /// the end-of-frame pass for WaitForEndOfFrame.</summary>
        internal static void ResumeAll(bool atEndOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.Live) { c.done = true; continue; }
                if (c.Ready(atEndOfFrame)) c.Advance();
            }
            running.RemoveAll(c => c.done);
        }

        bool Ready(bool atEndOfFrame)
        {
            if (endOfFrame >= 0) return atEndOfFrame && Time.frameCount >= endOfFrame;
            if (atEndOfFrame || Time.frameCount < resumeFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeTime - 1e-4f;
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            if (waitingFor is WWW) return ((WWW)waitingFor).isDone;
            return true;
        }

        void Advance()
        {
            endOfFrame = -1;
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { stack.Pop(); continue; }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator) { stack.Push((IEnumerator)waitingFor); continue; }
                resumeFrame = Time.frameCount + 1;
                if (waitingFor is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)waitingFor).seconds;
                if (waitingFor is WaitForEndOfFrame) endOfFrame = Engine.atEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                return;
            }
            done = true;
        }
    }
}
