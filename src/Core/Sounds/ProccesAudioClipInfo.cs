using System;

namespace Core.Sounds
{
    /// <summary>
    /// A sound that loops while a process lasts (firing, an effect on an object).
    /// </summary>
    [Serializable]
    public class ProccesAudioClipInfo : AudioClipInfo
    {
    }
}
