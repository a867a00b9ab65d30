using System;

/// <summary>
/// Where the player is in the game's front end: the menu, a match, or the board after a match.
/// </summary>
public static class GameState
{
    public enum State
    {
        None,
        InMenu,
        InGame,
        FinisBoard
    }

    public static State ActiveState { get; private set; }

    /// <summary>Raised with the new state each time it changes.</summary>
    public static event Action<State> onStateChanged;

    public static void SetState(State state)
    {
        if (ActiveState == state)
        {
            return;
        }

        ActiveState = state;
        onStateChanged?.Invoke(state);
    }

    public static bool AnyMenuState()
    {
        return ActiveState == State.InMenu;
    }

    /// <summary>In a match, its finish board included.</summary>
    public static bool AnyIngameState()
    {
        return ActiveState == State.InGame || ActiveState == State.FinisBoard;
    }

    public static bool IsFinishBoardState()
    {
        return ActiveState == State.FinisBoard;
    }
}
