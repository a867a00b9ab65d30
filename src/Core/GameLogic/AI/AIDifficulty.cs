/*
 * AI difficulty levels spaced ten apart: Easy 0, Medium 10, Hard 20.
 */
using UnityEngine;

namespace Core.GameLogic.AI
{
    public enum AIDifficulty
    {
        Easy = 0,
        Medium = 10,
        Hard = 20,
    }
}
