// Unity engine stand-in: MonoBehaviour (Invoke, coroutines), yield instructions, AsyncOperation, ScriptableObject.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The method name is stored without checking that it exists, unlike Unity, which logs an
        /// error when the receiver has no such method.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Inv { b = this, name = methodName, due = Engine.time + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Inv { b = this, name = methodName, due = Engine.time + time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.b == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.b == (object)this && i.name == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.b == (object)this && i.name == methodName);
        public bool IsInvoking() => Engine.invokes.Exists(i => i.b == (object)this);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCo(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == methodName && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length <= 1)
                        return StartCo((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        Coroutine StartCo(IEnumerator e, string name)
        {
            if (go == null || !go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + go?.name + "' is inactive!"); return null; }
            var co = new Coroutine { owner = this, e = e, name = name };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines) if (c.e == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (c.owner == (object)this && c.name == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal string name;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// isDone ignores allowSceneActivation, unlike Unity, where a scene load with that flag false
    /// stops at progress 0.9 and never finishes; progress here jumps from 0 to 1, with no values in
    /// between.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> poll;
        public bool isDone => poll == null || poll();
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation = true;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Needs a public parameterless constructor and calls no Awake or OnEnable, unlike Unity,
        /// which calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
