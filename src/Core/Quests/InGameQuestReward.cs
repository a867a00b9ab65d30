/*
 * Serializable reward entry: a type, a currency and an integer value.
 */
using System;

namespace Core.Quests
{
    [Serializable]
    public class InGameQuestReward
    {
        public string type;
        public string currency;
        public int value;
    }
}
