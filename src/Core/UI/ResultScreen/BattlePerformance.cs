/*
 * Reports battle performance once the game finishes. The constructor captures the lobby id and the
 * name of the current quality level, then subscribes to OnGameFinished. The handler unsubscribes
 * at once, so only the first finish reports. It then reads FPS and ping statistics from HUDFPS and
 * HUDPing, truncates them to whole numbers and sends them through Metrica.
 */
using Core.Metrica;
using UnityEngine;

namespace Core.UI.ResultScreen
{
    public class BattlePerformance
    {
        public int AvgFps;
        public int MinFps;
        public int MedianFps;
        public int AvgPing;
        public int MaxPing;
        public string LobbyId;
        public string GraphicSettings;

        public BattlePerformance()
        {
            LobbyId = SharedSingletons.NetworkController.ServerController.LobbyId;
            GraphicSettings = QualitySettings.names[QualitySettings.GetQualityLevel()];
            SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished += GameFinished;
        }

        protected void GameFinished(Team team)
        {
            SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished -= GameFinished;
            ResultBattle();
        }

        protected void ResultBattle()
        {
            AvgFps = (int) HUDFPS.GetAvgFps();
            MinFps = (int) HUDFPS.MinFps();
            MedianFps = (int) HUDFPS.MedianFps();
            AvgPing = (int) HUDPing.GetAvgPing();
            MaxPing = (int) HUDPing.MaxPing();
            
            Core.Metrica.Metrica.ReportEventBattlePerformance
            (
                AvgFps, MinFps, MedianFps, AvgPing, MaxPing, LobbyId, GraphicSettings
            );
        }
    }
}
