using System;

namespace Models
{
    /// <summary>
    /// A perk on a gun: its id and when it runs out (UTC). A value type, so an array of them is
    /// filled in place.
    /// </summary>
    public struct PerkModel
    {
        public string Name;
        public DateTime expirationDate;
    }
}
