// Stand-in for the Unity engine's audio mixer (UnityEngine.Audio): mixer assets that hold their exposed parameter values; no sound is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private List<string> parameterNames = new List<string>();
        private List<float> parameterValues = new List<float>();

        /// <summary>Sets an exposed parameter (such as a group's volume in decibels); true, as the value is kept.</summary>
        public bool SetFloat(string name, float value)
        {
            int index = parameterNames.IndexOf(name);
            if (index < 0)
            {
                parameterNames.Add(name);
                parameterValues.Add(value);
            }
            else
            {
                parameterValues[index] = value;
            }

            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
