// Unity engine stand-in: Animator (stored parameters and played state), state machine types, constraints.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
        public RuntimeAnimatorController(string name) => objName = name;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string playedState;
        public int playedHash;
        public int playedLayer;
        public float playedTime;
        public bool playbackStopped;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);

        /// <summary>
        /// Play only records the state, layer and time. No state machine runs, so no transitions or
        /// StateMachineBehaviour callbacks follow as they do in Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = stateName; playedHash = StringToHash(stateName); Played(layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = null; playedHash = stateNameHash; Played(layer, normalizedTime); }
        void Played(int layer, float t) { playedLayer = layer; playedTime = t; playbackStopped = false; }
        public void StopPlayback() => playbackStopped = true;
        /// <summary>
        /// This hash comes from string.GetHashCode, which .NET randomizes per process, so it
        /// matches neither Unity's hash nor itself across runs.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }
}

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    public abstract class Constraint : Behaviour
    {
        public List<ConstraintSource> sources = new List<ConstraintSource>();
        public bool constraintActive;
        public int sourceCount => sources.Count;
        public int AddSource(ConstraintSource source) { sources.Add(source); return sources.Count - 1; }
        public ConstraintSource GetSource(int index) => sources[index];
        public void SetSource(int index, ConstraintSource source)
        {
            while (sources.Count <= index) sources.Add(default);
            sources[index] = source;
        }
    }

    public class ParentConstraint : Constraint { }
    public class PositionConstraint : Constraint { }
}
