using System;

namespace Models
{
    /// <summary>
    /// Key bindings of the battle buttons, held by the user UI config and handed to the ability
    /// buttons.
    /// </summary>
    [Serializable]
    public class KeyCodesInfo
    {
    }
}
