/*
 * Logs a PlayFab error's message and hands the error to a one-shot callback, which is cleared
 * right after it runs. When ErrorDetails exists, it then logs every string in each of its entries.
 */
using PlayFab;
using System;

namespace Core.Matchmaking
{
    public class PlayFabErrorHandler
    {
        private static Action<PlayFabError> onErrorAction;
        
        public static void HandlePlayFabError(PlayFabError error)
        {
            Debug.LogError(error.ErrorMessage);
            onErrorAction?.Invoke(error);
            onErrorAction = null;
            
            if (error.ErrorDetails == null)
                return;
            
            foreach (var kvp in error.ErrorDetails)
                foreach (var value in kvp.Value)
                    Debug.LogError(value);
        }
    }
}
