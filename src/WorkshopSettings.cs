/*
 * Workshop configuration: slot counts, plus the slots and experience for each level, which
 * GetSlotsByLevels reads.
 */
using System;

[Serializable]
public class WorkshopSettings
{
    public int Enabled;
    public int BaseSlots;
    public int PremiumSlots;
    public int Videoad;
    public WorkshopLevelInfo[] Levels;

    [Serializable]
    public class WorkshopLevelInfo
    {
        public int Level;
        public int SlotsUnlocked;
        public int Experience;
    }
}
