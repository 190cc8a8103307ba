// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (run by EngineHost's frame loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnabled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var r = EngineHost.Send(this, methodName, value) as IEnumerator;
            return r == null ? null : EngineHost.StartCoroutine(this, r, methodName);
        }
        public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.m_Routine == routine);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.m_Method == methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_LastFrame = -1;
        internal bool m_Done;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_AllowSceneActivation = true;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get => m_AllowSceneActivation; set => m_AllowSceneActivation = value; }
        Action<AsyncOperation> m_Completed;
        // As in Unity, a handler added after completion is called at once.
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove => m_Completed -= value;
        }
        protected internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            progress = 1;
            m_Completed?.Invoke(this);
        }
        protected internal void SetProgress(float value) => progress = value;
    }
}
