/*
 * Extension helpers that wrap network and delegate calls so a failure is logged instead of thrown.
 * SafeParseNetworkMessage reads a typed message and returns null if reading throws. Send replies
 * over the connection the incoming message arrived on. The SafeInfoke overloads for zero to three
 * arguments skip null delegates. They catch only SystemException-derived exceptions, so other
 * exception types still propagate to the caller.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

namespace Core.GameLogic
{
    public static class AspectExtensions
    {
        public static T SafeParseNetworkMessage<T>(this NetworkMessage networkMessage)
                                  where T : MessageBase, new()
        {
            try
            {
                return networkMessage.ReadMessage<T>();
            }
            catch (Exception e)
            {
                Debug.LogError("Catch exception while try parse network message: " + e.Message);
                // T is constrained to the MessageBase class, so default(T) is null here and every
                // caller must null-check the result.
                return default(T);
            }
        }

        public static void Send(this NetworkMessage networkMessage, short msgType, MessageBase msg)
        {
            // Uses the message's own connection, so the reply goes back to whichever peer sent the
            // message.
            networkMessage.conn.Send(msgType, msg);
        }

        #region SafeInfokeIAction

        public static void SafeInfoke(this Action action)
        {
            try
            {
                // A multicast delegate stops at the first handler that throws, so the handlers
                // after it are skipped for this call.
                if (action != null)
                {
                    action();
                }
            }
            catch (SystemException e)
            {
                Debug.LogError("SafeInfoke Exception: " + e);
            }
        }

        public static void SafeInfoke<T>(this Action<T> action, T obj)
        {
            try
            {
                if (action != null)
                {
                    action(obj);
                }
            }
            catch (SystemException e)
            {
                Debug.LogError("SafeInfoke Exception: " + e);
            }
        }

        public static void SafeInfoke<T, T1>(this Action<T, T1> action, T obj, T1 obj1)
        {
            try
            {
                if (action != null)
                {
                    action(obj, obj1);
                }
            }
            catch (SystemException e)
            {
                Debug.LogError("SafeInfoke Exception: " + e);
            }
        }

        public static void SafeInfoke<T, T1, T2>(this Action<T, T1, T2> action, T obj, T1 obj1, T2 obj2)
        {
            try
            {
                if (action != null)
                {
                    action(obj, obj1, obj2);
                }
            }
            catch (SystemException e)
            {
                Debug.LogError("SafeInfoke Exception: " + e);
            }
        }

        #endregion
    }
}
