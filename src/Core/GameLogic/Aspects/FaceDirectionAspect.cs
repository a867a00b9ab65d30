/*
 * Keeps a smoothed facing direction for units and towers and eases it each frame toward a target
 * picked by priority. When Owner.BelongsToUser is true, the ranking is casting skills, then
 * firing, then movement input or motion; other objects rank skills, then the network-synced
 * direction or their observed movement. AllAspectsStarted looks up the movable, fire-control,
 * skill-casting and control aspects and subscribes to their events, which feed the joystick and
 * skill fields; Release undoes those subscriptions. OnDeserializeAspect writes incoming directions
 * into SyncedFaceDirection, while RpcSetFaceDirection snaps the facing outright.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using Core.Groups;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

using static UnityHelpers.NetworkExtension.NetworkCompressionExtensions;

namespace Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Tower)]
    /// <summary>
    /// Simple aspect remebers movements direction of SyncObject
    /// and sync it over the network
    /// </summary>
    public class FaceDirectionAspect : BaseNetworkAspect, IFaceDirectionAspect
    {
        /// <summary>
        /// Seconds after the last move-joystick event during which GetMoveDirection returns null,
        /// so the previous target is kept instead of falling back to SyncedFaceDirection.
        /// </summary>
        private const float MOVE_INPUT_STIKY_TIME = 0.45f;
        public Vector3 FaceDirection { get; private set; }
        /// <summary>
        /// Last direction received from the network; the fallback for remote objects and for owned
        /// ones once movement input has gone stale.
        /// </summary>
        private Vector3 SyncedFaceDirection { get; set; }
        /// <summary>
        /// Raw fire-joystick vector from the control aspect, used when firing without a current
        /// target.
        /// </summary>
        private Vector3 FireJoystickDirection { get; set; }

        /// <summary>
        /// Set only by OnChangeMoveDirection; it takes precedence over the movable aspect in
        /// GetMoveDirection.
        /// </summary>
        private Vector3? MoveJoystickDirection { get; set; }

        private byte networkMask = 0;

        /// <summary>
        /// Skills currently in the Casting state, maintained by OnSkillStateChange; any entry makes
        /// its direction outrank firing and movement.
        /// </summary>
        HashSet<ISkill> activeSkills = new HashSet<ISkill>();

        /// <summary>
        /// Bit in the update mask that signals a compressed direction follows in the stream.
        /// </summary>
        private const byte directionBit = 1 << 0;

        private FaceDirectionAspectConfig Config => this.GetConfig<FaceDirectionAspectConfig>();

        private float lastMoveJoystickInputTime;

        /// <summary>
        /// The direction the unit turns toward; zero until some source gives one.
        /// </summary>
        private Vector3 currentTargetDirection;

        private IMovableAspect movableAspect;
        private IFireControlAspect firingAspect;
        private IControlAspect controlAspect;

        /// <summary>
        /// Any missing peer aspect is simply skipped. The final OnCahngeFireDirection call seeds
        /// FireJoystickDirection from the control aspect's current value, rather than leaving it
        /// zero until the first event.
        /// </summary>
        public override void AllAspectsStarted()
        {
            this.movableAspect = this.Owner.GetActiveAspect<IMovableAspect>();

            this.firingAspect = this.Owner.GetActiveAspect<IFireControlAspect>();

            var skillAspects = this.Owner.GetActiveAspect<ICastSkillsAspect>();
            if (skillAspects != null)
            {
                skillAspects.OnSkillStateChange += OnSkillStateChange;
            }

            this.controlAspect = this.Owner.GetActiveAspect<IControlAspect>();
            if (this.controlAspect != null)
            {
                this.controlAspect.OnCahngeFireDirection += this.OnCahngeFireDirection;
                this.controlAspect.OnChangeMovementDirection += this.OnChangeMoveDirection;

                this.OnCahngeFireDirection(this.controlAspect.fireFacingDirection);
            }
        }

        /// <summary>
        /// Clears cached state and detaches the same handlers AllAspectsStarted attached, so the
        /// peers stop calling into this aspect after release.
        /// </summary>
        public override void Release()
        {
            this.MoveJoystickDirection = null;
            this.currentTargetDirection = Vector3.zero;
            this.movableAspect = null;
            this.firingAspect = null;
            this.activeSkills.Clear();

            var skillAspects = this.Owner.GetActiveAspect<ICastSkillsAspect>();
            if (skillAspects != null)
            {
                skillAspects.OnSkillStateChange -= OnSkillStateChange;
            }

            if (this.controlAspect != null)
            {
                this.controlAspect.OnCahngeFireDirection -= OnCahngeFireDirection;
                this.controlAspect.OnChangeMovementDirection -= OnChangeMoveDirection;
            }

            this.controlAspect = null;
        }

        private void OnCahngeFireDirection(Vector3 joystickDirection)
        {
            this.FireJoystickDirection = joystickDirection;
        }

        /// <summary>
        /// The time argument is ignored; the timestamp always comes from Time.time, which starts
        /// the sticky window checked in GetMoveDirection.
        /// </summary>
        private void OnChangeMoveDirection(Vector3 newDir, float time)
        {
            if (newDir.magnitude > float.Epsilon)
            {//Make rotate controled by Move Joystick nullable to make turn moving simpler
                this.MoveJoystickDirection = newDir;
            }
            else
            {
                this.MoveJoystickDirection = null;
            }

            this.lastMoveJoystickInputTime = Time.time;
        }

        /// <summary>
        /// Snaps the facing at once instead of easing, and primes the fire and move inputs so the
        /// next frame's target agrees; a zero vector clears MoveJoystickDirection.
        /// </summary>
        public void SetFaceDirection(Vector3 newDirection)
        {
            this.FireJoystickDirection = newDirection;
            this.OnChangeMoveDirection(newDirection, -1);
            this.FaceDirection = newDirection;
        }

        /// <summary>
        /// Server-to-client call; the compressed direction is expanded and applied through
        /// SetFaceDirection.
        /// </summary>
        [ClientRpc]
        public void RpcSetFaceDirection(CompressedVectorDirectionXYZ compressedDirection)
        {
            this.SetFaceDirection(compressedDirection.ToVector3());
        }

        /// <summary>
        /// Owned objects derive their facing from local input; all others use synced data and
        /// observed motion.
        /// </summary>
        private void Update()
        {
            if (this.Owner.BelongsToUser)
            {
                this.CalculateDirection();
            }
            else
            {
                this.CalculateSmartDirection();
            }
        }

        private void CalculateDirection()
        {
            Vector3? tempDirection = null;

            // Get direction in order by prioriteties. 
            tempDirection = this.GetSkillsDirection();

            // Each source runs only while the previous ones returned null. A zero vector still
            // counts as an answer and stops the chain: firing with a zero FireJoystickDirection
            // never reaches GetMoveDirection.
            if (tempDirection == null)
            {
                tempDirection = this.GetFireDirection();
            }

            if (tempDirection == null)
            {
                tempDirection = this.GetMoveDirection();
            }

            // Set new direction.
            if (tempDirection != null && tempDirection.Value != Vector3.zero)
            {
                // Null or zero results leave the previous target, so the unit keeps turning toward
                // its last meaningful direction.
                this.currentTargetDirection = tempDirection.Value;
            }

            //Rotate to unit destination direction
            this.RotateFaceDirection(this.currentTargetDirection != Vector3.zero ? this.currentTargetDirection : this.FaceDirection);
        }

        private void CalculateSmartDirection()
        {
            Vector3? tempDirection = null;

            // Get direction in order by prioriteties. 
            tempDirection = this.GetSkillsDirection();

            // SyncedFaceDirection converts to a non-null value, so for objects outside
            // ObjectGroup.Player every later branch is skipped. For those objects, only active
            // skills can override the network direction.
            if (tempDirection == null && this.Owner.GetGroups != null
                && !this.Owner.GetGroups.Contains(ObjectGroup.Player))
            {
                tempDirection = this.SyncedFaceDirection;
            }

            // Player units while firing aim at the current target if there is one, otherwise at
            // the synced direction.
            if (tempDirection == null && this.firingAspect != null && this.firingAspect.IsFiring)
            {
                tempDirection =  this.firingAspect.CurrentActiveTarget != null
                    ? MathHelper.CalculateTargetFireDirection(this.Owner, this.firingAspect.CurrentActiveTarget, true)
                    : this.SyncedFaceDirection;
            }

            if (tempDirection == null)
            {
                var classicMoveAspcet = this.movableAspect as ClassicMovableAspect;
                // Observed movement is used only for a ClassicMovableAspect in Normal mode with no
                // warp effectors; a stopped unit yields zero, which keeps the old target. Any
                // other movement setup falls back to SyncedFaceDirection.
                if (classicMoveAspcet != null && ValidateModeOfMovement(classicMoveAspcet) && classicMoveAspcet.WarpMoveEffector.Count == 0)
                {//Move based on destination direction
                    tempDirection = this.movableAspect.IsMoving ? classicMoveAspcet.RealMovementDirection : Vector3.zero;
                }
                else
                {
                    tempDirection = this.SyncedFaceDirection;
                }
            }
            // Set new direction.
            if (tempDirection != null && tempDirection.Value != Vector3.zero)
            {
                this.currentTargetDirection = tempDirection.Value;
            }

            //Rotate to unit destination direction
            this.RotateFaceDirection(this.currentTargetDirection != Vector3.zero ? this.currentTargetDirection : this.FaceDirection);
        }

        private bool ValidateModeOfMovement(ClassicMovableAspect movableAspect)
        {
            return movableAspect.ModeOfMovement.Equals(ModeOfMovement.Normal);
        }

        /// <summary>
        /// A NaN x component is replaced outright rather than interpolated from. Otherwise the step
        /// is DirectionAngleSlerpSpeed × deltaTime, for example 15 × 0.02 = 0.3 at 50 frames per
        /// second.
        /// </summary>
        private void RotateFaceDirection(Vector3 destinationDirection)
        {
            if (float.IsNaN(this.FaceDirection.x))
            {
                this.FaceDirection = destinationDirection;
                return;
            }

            this.FaceDirection = MathHelper.DirectionLerp(this.FaceDirection, destinationDirection, this.Config.DirectionAngleSlerpSpeed * Time.deltaTime);
        }

        /// <summary>
        /// The initial state carries the full direction and sets both the live and synced facing.
        /// Later updates carry a mask byte and, only if the direction bit is set, a direction that
        /// touches just SyncedFaceDirection, letting Update ease toward it.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                this.FaceDirection = new CompressedVectorDirectionXYZ(reader).ToVector3();
                this.SyncedFaceDirection = this.FaceDirection;
            }
            else
            {
                var animMask = reader.ReadByte();
                var isBitDirectionSerialized = this.IsBitSerialized(directionBit, animMask);
                if (isBitDirectionSerialized)
                {
                    var tmpSyncedDir = new CompressedVectorDirectionXYZ(reader).ToVector3();
                    this.SyncedFaceDirection = tmpSyncedDir;
                }
            }
        }

        /// <summary>
        /// Any state other than Casting removes the skill, so a skill that stops casting stops
        /// steering the facing.
        /// </summary>
        private void OnSkillStateChange(ISkill skill, SkillState state)
        {
            if (state == SkillState.Casting)
            {
                if (!this.activeSkills.Contains(skill))
                {
                    this.activeSkills.Add(skill);
                }
            }
            else if (this.activeSkills.Contains(skill))
            {
                this.activeSkills.Remove(skill);
            }
        }

        /// <summary>
        /// HashSet order is unspecified, so with several casting skills the first non-zero result
        /// enumerated wins. Results are normalized, for example (3,0,4) becomes (0.6,0,0.8).
        /// </summary>
        private Vector3? GetSkillsDirection()
        {
            if (this.activeSkills.Count > 0)
            {
                foreach (var skill in this.activeSkills)
                {
                    var skillDirection = skill.CalculateDestinationPosition(this.Owner.Position);
                    if (skillDirection != Vector3.zero)
                    {
                        return skillDirection.normalized;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// When controlAspect is null, null == false evaluates to false, so a missing control
        /// aspect does not block the fire direction; only an explicit false from HasFireInput does.
        /// </summary>
        private Vector3? GetFireDirection()
        {
            if (this.firingAspect != null && this.firingAspect.IsFiring)
            {
                if (this.controlAspect?.HasFireInput == false)
                {
                    return null;
                }

                return this.firingAspect.CurrentActiveTarget != null
                    ? MathHelper.CalculateTargetFireDirection(this.Owner, this.firingAspect.CurrentActiveTarget, true)
                    : this.FireJoystickDirection;
            }

            return null;
        }

        /// <summary>
        /// Order: live joystick, then the movable aspect's direction while moving, then null inside
        /// the sticky window (0.3 s after release gives null, since 0.3 &lt; 0.45), and only after
        /// that the synced direction.
        /// </summary>
        private Vector3? GetMoveDirection()
        {
            if (this.MoveJoystickDirection != null)
            {
                return this.MoveJoystickDirection.Value;
            }
            if (this.movableAspect != null && this.movableAspect.IsMoving)
            {
                return this.movableAspect.MovementDirection;
            }

            if (Time.time - this.lastMoveJoystickInputTime < MOVE_INPUT_STIKY_TIME)
            {
                return null;
            }

            return this.SyncedFaceDirection;
        }
    }
}
