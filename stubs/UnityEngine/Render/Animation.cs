// Stand-in for UnityEngine's animation (engine not present): Animator stores parameters and the played state and calls OnAnimatorMove/OnAnimatorIK each frame; Animation (legacy) plays clips by name. No poses are computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash { get { return Animator.StringToHash(name ?? ""); } }
        /// <summary>
        /// Equal to fullPathHash here; in Unity the full path hash also covers the layer name, so
        /// the two differ.
        /// </summary>
        public int shortNameHash { get { return fullPathHash; } }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { return (this.name ?? "") == name || this.name != null && this.name.EndsWith("." + name); }
        /// <summary>
        /// Always false in this stub, whereas Unity compares the tag set on the current state.
        /// </summary>
        public bool IsTag(string tag) { return false; }
    }

    /// <summary>
    /// Parameters are kept by name hash. Play/CrossFade set the state that GetCurrentAnimatorStateInfo reports;
    /// its normalizedTime runs at speed per second of a 1 s state. Each frame, while enabled, scripts on the same
    /// object get OnAnimatorMove and OnAnimatorIK (layer 0).
    /// </summary>
    public class Animator : Behaviour, IEngineUpdate
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private AnimatorStateInfo _state;
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool isHuman = true;
        public int layerCount = 1;
        /// <summary>
        /// Always zero here, whereas Unity reports the root motion of the last evaluated frame;
        /// deltaRotation likewise stays identity.
        /// </summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        // IK and look-at targets as last set (nothing here reads them: no pose is computed).
        internal readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        internal readonly Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        internal readonly Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        internal readonly Dictionary<AvatarIKGoal, float> ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        internal readonly Dictionary<AvatarIKHint, Vector3> ikHintPositions = new Dictionary<AvatarIKHint, Vector3>();
        internal readonly Dictionary<AvatarIKHint, float> ikHintWeights = new Dictionary<AvatarIKHint, float>();
        internal Vector3 lookAtPosition;
        internal float lookAtWeight;

        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; }
        }

        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        /// <summary>Moves toward the value as a first-order lag with time constant dampTime; snaps when within 0.001.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(id);
            float next = dampTime <= 0f ? value : cur + (value - cur) * Math.Min(1f, deltaTime / dampTime);
            _floats[id] = Math.Abs(next - value) < 0.001f ? value : next;
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }
        /// <summary>A trigger stays set until ResetTrigger (no state machine consumes it here).</summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        public float GetLayerWeight(int layerIndex) { float w; return _layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }

        /// <summary>
        /// The layer argument is ignored here: a single state serves every layer, and its length is
        /// fixed at 1 s rather than taken from a clip.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            _state = new AnimatorStateInfo { name = stateName, normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, length = 1f, speed = 1f };
        }
        /// <summary>
        /// Switches at once; transitionDuration is ignored, where Unity blends over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = 0f) { Play(stateName, layer, normalizedTime); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return _state; }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[goal] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeights[goal] = value; }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { ikHintPositions[hint] = hintPosition; }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { ikHintWeights[hint] = value; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
        /// <summary>
        /// The body weight is dropped here and in the overloads below (with head, eyes and clamp);
        /// only the overall weight is kept.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { lookAtWeight = weight; }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { lookAtWeight = weight; }

        /// <summary>Advances the state's time by deltaTime * speed.</summary>
        public void Update(float deltaTime)
        {
            if (_state.length > 0) _state.normalizedTime += deltaTime * speed * _state.speed / _state.length;
        }

        /// <summary>
        /// OnAnimatorIK goes with layer 0 to each enabled MonoBehaviour every frame with positive
        /// deltaTime, whereas Unity sends it only for layers with IK Pass on.
        /// </summary>
        void IEngineUpdate.EngineUpdate()
        {
            float dt = Time.deltaTime;
            Update(dt);
            if (dt <= 0f) return;
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                if (mb == null || !mb.enabled) continue;
                Engine.Call(mb, "OnAnimatorMove");
                Engine.Call(mb, "OnAnimatorIK", 0);
            }
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
    }

    /// <summary>Legacy clip player: states by clip name; Play enables one state, which runs until its length unless looping.</summary>
    public class Animation : Behaviour, IEngineUpdate
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        /// <summary>
        /// An unknown name adds a placeholder state here, whereas Unity's indexer gives null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name); } }
        public int GetClipCount() { return _states.Count; }
        public void AddClip(AnimationClip clip, string newName) { _states[newName] = new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default }; }
        public AnimationClip GetClip(string name) { AnimationState s; return _states.TryGetValue(name, out s) ? s.clip : null; }
        /// <summary>A name not added yet gets a 1 s placeholder clip.</summary>
        private AnimationState State(string name)
        {
            AnimationState s;
            if (!_states.TryGetValue(name, out s)) AddClip(clip != null && clip.name == name ? clip : new AnimationClip { name = name }, name);
            return _states[name];
        }
        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>
        /// Returns true for any name, adding a placeholder state if needed, whereas Unity returns
        /// false when the animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (var s in _states.Values) s.enabled = false;
            var st = State(animation); st.enabled = true; st.time = 0f; st.weight = 1f;
            return true;
        }
        public bool CrossFade(string animation, float fadeLength = 0.3f) { return Play(animation); }
        public void Stop() { foreach (var s in _states.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s; if (_states.TryGetValue(name, out s)) { s.enabled = false; s.time = 0f; } }
        public bool IsPlaying(string name) { AnimationState s; return _states.TryGetValue(name, out s) && s.enabled; }
        public bool isPlaying { get { return _states.Values.Any(s => s.enabled); } }
        void IEngineUpdate.EngineUpdate()
        {
            foreach (var s in _states.Values.Where(x => x.enabled))
            {
                s.time += Time.deltaTime * s.speed;
                var wm = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                // PingPong and ClampForever only keep the state enabled with time growing past its
                // length; time is not reflected or clamped as in Unity.
                if (s.time >= s.length && wm != WrapMode.Loop && wm != WrapMode.PingPong && wm != WrapMode.ClampForever) { s.enabled = false; s.time = 0f; }
            }
        }
    }
}
