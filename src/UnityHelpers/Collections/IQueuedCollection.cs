/*
 * Collection that reports queued elements and is told when enumeration starts and ends.
 */
namespace UnityHelpers.Collections
{
    public interface IQueuedCollection<T>
    {
        bool IsQuedElement(T element);
        void OnStartEnumerator();
        void OnEndEnumerator();
    }
}
