/*
 * ForEach extensions that run an action on every item of an IAspect or IGameObject sequence; with
 * a null action the sequence is still walked but nothing is invoked.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public static class AspectsHelper
    {
        public static void ForEach<T>(this IEnumerable<T> group, System.Action<T> action) where T : IAspect
        {
            foreach (T o in group)
            {
                action?.Invoke(o);
            }
        }

        public static void ForEach(this IEnumerable<IGameObject> group, System.Action<IGameObject> action)
        {
            foreach (IGameObject o in group)
            {
                action?.Invoke(o);
            }
        }
    }
}
