// Stand-in for the Unity engine: Animator, its controllers and clips. The animator keeps its parameters and the state that each layer plays (at first the controller's default state), whose time runs with the clip's length and the speed, or the controller's tagged state that a set bool holds the layer in; no pose is computed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private float m_Length;
        private float m_FrameRate = 60f;

        /// <summary>The clip's duration in seconds (set where the clip is made).</summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        public float frameRate
        {
            get { return m_FrameRate; }
            set { m_FrameRate = value; }
        }
    }

    /// <summary>A controller: the clips of its states, each state named after its clip.</summary>
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] m_AnimationClips = new AnimationClip[0];
        private readonly List<(int layer, int parameter, int tag)> boolStates = new List<(int, int, int)>();

        /// <summary>
        /// A tagged state of the layer, as the controller asset holds it: its transitions enter it
        /// while the bool parameter is set and leave it when it is cleared (the stand-in's own way
        /// of writing the asset).
        /// </summary>
        public void AddBoolState(int layer, string parameter, string tag)
        {
            boolStates.Add((layer, Animator.StringToHash(parameter), Animator.StringToHash(tag)));
        }

        /// <summary>The tag of the bool state that the layer is in, or null.</summary>
        internal int? BoolStateTag(int layer, Func<int, bool> isSet)
        {
            foreach ((int l, int parameter, int tag) in boolStates)
            {
                if (l == layer && isSet(parameter))
                {
                    return tag;
                }
            }

            return null;
        }

        public AnimationClip[] animationClips
        {
            get { return Clips(); }
            set { m_AnimationClips = value == null ? new AnimationClip[0] : (AnimationClip[])value.Clone(); }
        }

        internal virtual AnimationClip[] Clips()
        {
            return (AnimationClip[])m_AnimationClips.Clone();
        }

        /// <summary>The clip that the state plays: the one whose name hashes to the state's.</summary>
        internal virtual AnimationClip ClipForState(int stateNameHash)
        {
            return m_AnimationClips.FirstOrDefault(c => c != null && Animator.StringToHash(c.name) == stateNameHash);
        }
    }

    /// <summary>A controller that plays another controller's states with some of its clips replaced.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private RuntimeAnimatorController m_Controller;
        private List<AnimationClip> originals = new List<AnimationClip>();
        private List<AnimationClip> replacements = new List<AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>The clip played in place of the base controller's clip of that name (itself when not replaced); null when there is none.</summary>
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip original = Original(name);
                return original == null ? null : Replacement(original) ?? original;
            }
            set
            {
                AnimationClip original = Original(name);
                if (original != null)
                {
                    SetReplacement(original, value);
                }
            }
        }

        /// <summary>How many clips the base controller has.</summary>
        public int overridesCount
        {
            get { return BaseClips().Length; }
        }

        /// <summary>Fills the list with each of the base controller's clips and its replacement (null when not replaced).</summary>
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            foreach (AnimationClip original in BaseClips())
            {
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(original, Replacement(original)));
            }
        }

        /// <summary>Replaces each key clip by its value (null restores the key clip).</summary>
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
            {
                if (pair.Key != null)
                {
                    SetReplacement(pair.Key, pair.Value);
                }
            }
        }

        internal override AnimationClip[] Clips()
        {
            return BaseClips().Select(c => Replacement(c) ?? c).ToArray();
        }

        internal override AnimationClip ClipForState(int stateNameHash)
        {
            AnimationClip original = m_Controller != null ? m_Controller.ClipForState(stateNameHash) : null;
            return original == null ? null : Replacement(original) ?? original;
        }

        private AnimationClip[] BaseClips()
        {
            return m_Controller == null ? new AnimationClip[0] : m_Controller.Clips().Where(c => c != null).Distinct().ToArray();
        }

        private AnimationClip Original(string name)
        {
            return BaseClips().FirstOrDefault(c => c.name == name);
        }

        private AnimationClip Replacement(AnimationClip original)
        {
            int index = originals.IndexOf(original);
            return index < 0 ? null : replacements[index];
        }

        private void SetReplacement(AnimationClip original, AnimationClip replacement)
        {
            int index = originals.IndexOf(original);
            if (index < 0)
            {
                originals.Add(original);
                replacements.Add(replacement);
            }
            else
            {
                replacements[index] = replacement;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private float m_NormalizedTime;
        private int m_TagHash;

        internal AnimatorStateInfo(float normalizedTime, int tagHash = 0)
        {
            m_NormalizedTime = normalizedTime;
            m_TagHash = tagHash;
        }

        /// <summary>How far the state has played: 0 at its start, 1 at the end of its clip's first loop.</summary>
        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        /// <summary>Whether the state carries the tag; a state without one carries the empty tag's hash (0).</summary>
        public bool IsTag(string tag)
        {
            return Animator.StringToHash(tag) == m_TagHash;
        }
    }

    public struct AnimatorClipInfo
    {
        private AnimationClip m_Clip;

        internal AnimatorClipInfo(AnimationClip clip)
        {
            m_Clip = clip;
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
        }
    }

    public class Animator : Behaviour
    {
        private RuntimeAnimatorController m_Controller;
        [NonSerialized] private float m_Speed = 1f;
        [NonSerialized] private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] private Dictionary<int, int> boolFrames = new Dictionary<int, int>();
        [NonSerialized] private Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<int, State> states = new Dictionary<int, State>();

        // The state that a layer plays: where it was at a moment, and the clock from then.
        private class State
        {
            internal int NameHash;
            internal float NormalizedTimeThen;
            internal float Then;
        }

        /// <summary>The hash by which states and parameters are known: the CRC-32 of the name's UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }

            return unchecked((int)~crc);
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>Ready once its object is active and it is enabled.</summary>
        public bool isInitialized
        {
            get { return isActiveAndEnabled; }
        }

        /// <summary>How fast the states play; a change takes effect from now.</summary>
        public float speed
        {
            get { return m_Speed; }
            set
            {
                foreach (State state in states.Values)
                {
                    state.NormalizedTimeThen = NormalizedTime(state);
                    state.Then = Time.time;
                }

                m_Speed = value;
            }
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        /// <summary>Sets the bool; a change is seen by the controller's transitions at the animator's next update, on a later frame.</summary>
        public void SetBool(int id, bool value)
        {
            if (GetBool(id) != value)
            {
                boolFrames[id] = Time.frameCount;
            }

            bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            return bools.TryGetValue(id, out bool value) && value;
        }

        /// <summary>Sets the trigger; with no state machine here to use it up, it stays set until ResetTrigger.</summary>
        public void SetTrigger(string name)
        {
            bools[StringToHash(name)] = true;
        }

        public void SetTrigger(int id)
        {
            bools[id] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[StringToHash(name)] = false;
        }

        public void ResetTrigger(int id)
        {
            bools[id] = false;
        }

        public void SetFloat(string name, float value)
        {
            floats[StringToHash(name)] = value;
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        public void SetInteger(string name, int value)
        {
            ints[StringToHash(name)] = value;
        }

        public void SetInteger(int id, int value)
        {
            ints[id] = value;
        }

        /// <summary>The index of the controller's layer of that name; the controllers here name no layers, so -1.</summary>
        public int GetLayerIndex(string layerName)
        {
            return -1;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0)
            {
                layerWeights[layerIndex] = weight;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Switches the layer (the first for -1) to the state at normalizedTime; without one, a new state starts at 0 and the same state carries on.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layer = Math.Max(layer, 0);
            TryGetState(layer, out State current);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                normalizedTime = current != null && current.NameHash == stateNameHash ? NormalizedTime(current) : 0f;
            }

            states[layer] = new State { NameHash = stateNameHash, NormalizedTimeThen = normalizedTime, Then = Time.time };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int? tag = m_Controller?.BoolStateTag(layerIndex, id => GetBool(id) && boolFrames.TryGetValue(id, out int frame) && frame < Time.frameCount);
            if (tag != null)
            {
                return new AnimatorStateInfo(0f, tag.Value);
            }

            return TryGetState(layerIndex, out State state) ? new AnimatorStateInfo(NormalizedTime(state)) : new AnimatorStateInfo();
        }

        /// <summary>The clip of the layer's current state, or none when the controller has no clip for it.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = TryGetState(layerIndex, out State state) ? ClipOf(state) : null;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip) };
        }

        /// <summary>Back to the start: no parameters set, no state played.</summary>
        public void Rebind()
        {
            bools.Clear();
            floats.Clear();
            ints.Clear();
            layerWeights.Clear();
            states.Clear();
        }

        /// <summary>The state that the layer plays: where Play put it, else (the first layer) the controller's default state, its first clip's, from its start.</summary>
        private bool TryGetState(int layer, out State state)
        {
            if (!states.TryGetValue(layer, out state) && layer == 0 && m_Controller?.Clips().FirstOrDefault() is AnimationClip clip)
            {
                state = states[layer] = new State { NameHash = StringToHash(clip.name), Then = Time.time };
            }

            return state != null;
        }

        private AnimationClip ClipOf(State state)
        {
            return m_Controller != null ? m_Controller.ClipForState(state.NameHash) : null;
        }

        // The time runs with the speed over the clip's length; a state without a clip (or of no length) stays where it was put.
        private float NormalizedTime(State state)
        {
            AnimationClip clip = ClipOf(state);
            if (clip == null || clip.length <= 0f)
            {
                return state.NormalizedTimeThen;
            }

            return state.NormalizedTimeThen + (Time.time - state.Then) * m_Speed / clip.length;
        }
    }
}
