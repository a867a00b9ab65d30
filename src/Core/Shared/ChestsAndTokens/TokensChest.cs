/*
 * Serializable record of a token chest: its identifiers, cost, daily limit, last grant time, token
 * bank, and current count and progress counters.
 */
using System;

namespace Core.Shared.ChestsAndTokens {
  [Serializable]
  public class TokensChest {
    public string id;
    public short index;
    public int cost;
    public int dayLimit;
    public string pfId;
    public long lastGrantTime;
    public int TokensBank;
    public int currentCount;
    public int currentProgress;
    public int lastIncrementValue; // Обхем добычи токенов за комбат
  }
}
