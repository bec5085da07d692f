// Unity engine stand-in: Animator (stored parameters and played state), state machine types, constraints.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string playedState;
        public int playedHash;
        public int playedLayer;
        public float playedTime;
        public bool playbackStopped;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        T Get<T>(string name) => parameters.TryGetValue(name, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = stateName; playedHash = 0; Played(layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { playedState = null; playedHash = stateNameHash; Played(layer, normalizedTime); }
        void Played(int layer, float t) { playedLayer = layer; playedTime = t; playbackStopped = false; }
        public void StopPlayback() => playbackStopped = true;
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
        public void SetSource(int index, ConstraintSource source)
        {
            while (sources.Count <= index) sources.Add(default);
            sources[index] = source;
        }
    }

    public class ParentConstraint : Constraint { }
    public class PositionConstraint : Constraint { }
}
