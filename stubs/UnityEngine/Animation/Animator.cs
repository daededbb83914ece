// Stand-in for UnityEngine's Animator and its controller, clips and state info: parameters kept; normalizedTime runs on the simulated clock.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Stand-in: settable, since there is no animation data to measure.</summary>
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        // Stand-in: Unity builds controllers in the editor; a scene lists its clips (one per state, by name) here.
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public StateMachineBehaviour[] behaviours { get; set; } = new StateMachineBehaviour[0];
    }

    public abstract class StateMachineBehaviour : ScriptableObject { }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        float m_Speed = 1f;
        [System.NonSerialized] Dictionary<int, float> parameters;
        [System.NonSerialized] string state;
        [System.NonSerialized] float stateStart, stateBase;

        internal override void OnComponentAdded() { stateStart = Time.time; }

        public static int StringToHash(string name) => (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name ?? ""));

        public bool isInitialized => isActiveAndEnabled;
        public float speed
        {
            get { return m_Speed; }
            set { stateBase = NormalizedTime(); stateStart = Time.time; m_Speed = value; }
        }

        Dictionary<int, float> Params => parameters ?? (parameters = new Dictionary<int, float>());
        float Get(int id) { float v; return Params.TryGetValue(id, out v) ? v : 0f; }
        /// <summary>
        /// Any name or id is stored here and read back, and one never set reads 0. All types share
        /// one table of floats, so GetInteger truncates a float. Unity's Animator knows only the
        /// parameters the controller declares, keeps floats, integers and bools apart, and warns
        /// instead of storing an unknown name.
        /// </summary>
        public void SetFloat(string name, float value) => Params[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => Params[id] = value;
        public float GetFloat(string name) => Get(StringToHash(name));
        public float GetFloat(int id) => Get(id);
        public void SetInteger(string name, int value) => Params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => Params[id] = value;
        public int GetInteger(string name) => (int)Get(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);
        public void SetBool(string name, bool value) => Params[StringToHash(name)] = value ? 1 : 0;
        public void SetBool(int id, bool value) => Params[id] = value ? 1 : 0;
        // A trigger stays set until reset (there is no state machine to consume it); GetBool reads it.
        public bool GetBool(string name) => Get(StringToHash(name)) != 0;
        public bool GetBool(int id) => Get(id) != 0;
        public void SetTrigger(string name) => SetBool(name, true);
        public void SetTrigger(int id) => SetBool(id, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public void ResetTrigger(int id) => SetBool(id, false);

        // The default state is the controller's first clip.
        string State => state ?? (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0 ? runtimeAnimatorController.animationClips[0]?.name : "");
        AnimationClip Clip(string stateName) =>
            runtimeAnimatorController?.animationClips.FirstOrDefault(c => c != null && (c.name == stateName || stateName == "Base Layer." + c.name));
        float Length() { var c = Clip(State); return c != null && c.length > 0 ? c.length : 1f; }
        float NormalizedTime() => stateBase + (Time.time - stateStart) * m_Speed / Length();

        // Without a normalizedTime, the state already playing goes on; another starts from the beginning.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime) && stateName == State) return;
            state = stateName;
            stateStart = Time.time;
            stateBase = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>
        /// The layerIndex argument is ignored here, since this stub plays only one state at a time,
        /// while Unity reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { name = State, normalizedTime = NormalizedTime(), length = Length() / Mathf.Max(Mathf.Abs(m_Speed), 1e-6f) };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var c = Clip(State);
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c, weight = 1f } };
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour =>
            runtimeAnimatorController == null ? new T[0] : runtimeAnimatorController.behaviours.OfType<T>().ToArray();
    }
}
