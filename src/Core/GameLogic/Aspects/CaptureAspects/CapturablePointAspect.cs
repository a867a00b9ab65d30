using System;
using System.Collections.Generic;
using Core.Aspects.Configs.CaptureConfigs;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.CaptureAspects
{
    /// <summary>
    /// A capture point on the client; the server sends its state. The initial state holds the
    /// team, the captured and locked flags, the capture value and power, the element state and the
    /// per-team values; an update starts with a mask of what follows.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class CapturablePointAspect : BaseNetworkAspect, ICapturableAspect
    {
        private const byte captureValueBit = 1 << 0;
        private const byte teamBit = 1 << 1;
        private const byte lockBit = 1 << 2;
        private const byte elementStateBit = 1 << 3;

        private float capturedValue;

        private CapturablePointAspectConfig Config => GetConfig<CapturablePointAspectConfig>();

        public bool IsCaptured { get; private set; }

        public float CapturedValue
        {
            get => capturedValue;
            private set => capturedValue = value < 0 ? 0 : value;
        }

        /// <summary>
        /// None before the server's spawn gives the point its config, so its progress is nought until then.
        /// </summary>
        public float NecessaryCaptureValue => AspectConfig == null ? 0f : Config.NecessaryCaptureValue;
        public float CaptureRadius => Config.CaptureRadius;
        public float DefenceRadius => Config.DefenceRadius;
        public Team DefaultTeam => Config.DefaultTeam;

        public float CapturePower { get; private set; }
        public CapturableElementState ElementState { get; private set; }
        public Team PointTeam { get; private set; }
        public bool IsLocked { get; private set; }

        public Action<Team, ICapturableAspect> OnCaptured { get; set; }
        public Action<Team> OnLoosed { get; set; }
        public Action<bool> OnLockStateChanged { get; set; }
        public Action<float> OnCapturablePercentChanged { get; set; }

        public Dictionary<Team, float> TeamsCapturedValues { get; set; } = new Dictionary<Team, float>();

        public float GetCapturePercent => NecessaryCaptureValue > 0f ? CapturedValue / NecessaryCaptureValue : 0f;

        /// <summary>
        /// A team without its own value falls back to the overall percent.
        /// </summary>
        public float GetCapturePercentForTeam(Team team)
        {
            if (!TeamsCapturedValues.ContainsKey(team))
                return GetCapturePercent;

            return NecessaryCaptureValue > 0f ? TeamsCapturedValues[team] / NecessaryCaptureValue : 0f;
        }

        public override void StartAspect()
        {
            PointTeam = DefaultTeam;
            TeamsCapturedValues = new Dictionary<Team, float>();
            foreach (var team in Config.TeamForPercents)
            {
                TeamsCapturedValues[team] = 0f;
            }
        }

        public override void Release()
        {
            IsCaptured = false;
            IsLocked = false;
            CapturedValue = 0f;
            CapturePower = 0f;
            ElementState = CapturableElementState.Empty;
            TeamsCapturedValues.Clear();

            OnCaptured = null;
            OnLoosed = null;
            OnLockStateChanged = null;
            OnCapturablePercentChanged = null;
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                ReadTeam(reader);
                ReadLock(reader);
                ReadCaptureValues(reader);
                ElementState = (CapturableElementState) reader.ReadByte();
                return;
            }

            var mask = reader.ReadByte();

            if (IsBitSerialized(teamBit, mask))
                ReadTeam(reader);

            if (IsBitSerialized(lockBit, mask))
                ReadLock(reader);

            if (IsBitSerialized(captureValueBit, mask))
                ReadCaptureValues(reader);

            if (IsBitSerialized(elementStateBit, mask))
                ElementState = (CapturableElementState) reader.ReadByte();
        }

        /// <summary>
        /// The team byte and the captured flag; a capture is told with the new team, a loss with
        /// the team that held the point.
        /// </summary>
        private void ReadTeam(NetworkReader reader)
        {
            var newTeam = (Team) reader.ReadByte();
            var captured = reader.ReadBoolean();

            var oldTeam = PointTeam;
            var wasCaptured = IsCaptured;

            PointTeam = newTeam;
            IsCaptured = captured;

            if (wasCaptured && (!captured || oldTeam != newTeam))
            {
                OnLoosed?.Invoke(oldTeam);
            }

            if (captured && (!wasCaptured || oldTeam != newTeam))
            {
                OnCaptured?.Invoke(newTeam, this);
            }
        }

        private void ReadLock(NetworkReader reader)
        {
            var locked = reader.ReadBoolean();
            if (locked == IsLocked)
                return;

            IsLocked = locked;
            OnLockStateChanged?.Invoke(locked);
        }

        /// <summary>
        /// The capture value, the capture power, then one value per team of TeamForPercents.
        /// </summary>
        private void ReadCaptureValues(NetworkReader reader)
        {
            CapturedValue = reader.ReadSingle();
            CapturePower = reader.ReadSingle();
            foreach (var team in Config.TeamForPercents)
            {
                TeamsCapturedValues[team] = reader.ReadSingle();
            }

            OnCapturablePercentChanged?.Invoke(GetCapturePercent);
        }
    }
}
