using UnityEngine;
using UnityHelpers;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.MovableAspects.Util
{
    public static class BufferDebug
    {
        private const float POINTS_UP_DIST = 0.1f;
        private const float POINTS_UP_BASE = 0.1f;
        private const float POINTS_UP_DELAY_MNF = 2;

        public static void DrawHistoryV3(HistoryBuffer<Vector3> history, Color color)
        {
#if DEBUG_ENABLED
            history.ForEachSmall(
                (item, i) =>
                {
                    Debug.DrawLine(is2D ? (Vector2) item.Pos.xy : (Vector2) item.Pos.xz,
                        !item.HasNext ? item.Pos
                                       : is2D ? (Vector2) item.Next.Pos.xy
                                            : (Vector2) item.Next.Pos.xz, color, Time.deltaTime
                    );
                });
#endif
        }

        public static void DrawHistoryV3(PositionBuffer history, Color color, bool drawCurrentPos = false)
        {
#if DEBUG_ENABLED
            history.ForEach(
                (item, nextItem, i) =>
                {
                    Debug.DrawLine(item.Pos, nextItem.Pos, color);
                }, drawCurrentPos
            );
#endif
        }

        public static void DrawHistoryV3(HistoryPositionBuffer history, Color color, bool drawCurrentPos = false)
        {
#if DEBUG_ENABLED
            history.ForEach(
                (item, nextItem, i) =>
                {
                    Debug.DrawLine(item.Pos, nextItem.Pos, color);
                }, drawCurrentPos
            );
#endif
        }

        public static void DebugLogBufferPoint(HistoryPositionBuffer historyPositionBuffer)
        {
#if DEBUG_ENABLED
            (historyPositionBuffer.Count() <= 0 ? historyPositionBuffer.Current.Pos.ToString() : historyPositionBuffer.AsString())
                .InGreen();
#endif
        }
    }
}
