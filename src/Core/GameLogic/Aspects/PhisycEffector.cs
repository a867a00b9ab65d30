/*
 * Applies a physics effect to a transform over a time range: either a radial pull or push around
 * Position, or a limited drift along Direction. Serialize writes the effect as a compact byte
 * layout, and Deserialize reads it back in the same order. StartAffectFor hooks the effect into
 * the time range's callbacks, so that each fixed update moves the body.
 */
using System;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.Aspects
{
    public partial class PhisycEffector
    {
        public enum EffectorType : byte
        {
            None,
            Radial,
            ToDirection,
        }


        public EffectorType Type;
        public TimeRange Timing;
        public float Power;
        public float Power2;
        public float Radius;
        public float Radius2;
        public float MaxWiggleShift;


        public PhisycEffector()
        {

        }

        public PhisycEffector(byte[] bytes)
        {
            var reader = new NetworkReader(bytes);
            Deserialize(reader);
        }

        public PhisycEffector(NetworkReader reader)
        {
            Deserialize(reader);
        }

        
        public byte[] ToByteArray()
        {
            NetworkWriter writer = new NetworkWriter();
            Serialize(writer);
            return writer.AsArray();
        }

        /// <summary>
        /// Layout: a type byte, start and end times as full floats, and the compressed position.
        /// Radial then adds four short-compressed floats, ToDirection a compressed direction and
        /// one short, and None nothing more. Deserialize must mirror this order exactly.
        /// </summary>
        public void Serialize(NetworkWriter writer)
        {
            writer.Write((byte) Type);
            writer.Write(Timing.Start);
            writer.Write(Timing.End);
            Position.ToVecotr3Compressed().Serialize(writer);

            switch (Type)
            {
                case EffectorType.None:
                    break;
                case EffectorType.Radial:
                    writer.Write(Power.CompresseFloatToShort());
                    writer.Write(Power2.CompresseFloatToShort());
                    writer.Write(Radius.CompresseFloatToShort());
                    writer.Write(Radius2.CompresseFloatToShort());
                    break;
                case EffectorType.ToDirection:
                    Direction.ToCompressedVectorDirectionXYZ().Serialize(writer);
                    writer.Write( MaxWiggleShift.CompresseFloatToShort());
                    break;
            }
        }

        public void Deserialize(NetworkReader reader)
        {
            // A byte outside the enum matches no case below, so only the common header is read.
            Type = (EffectorType)reader.ReadByte();
            var timingStart = reader.ReadSingle();
            var timingEnd = reader.ReadSingle();
            Timing = new TimeRange(timingStart, timingEnd);
            Position = new NetworkCompressionExtensions.CompressedVecotr3(reader).ToVector3();

            switch (Type)
            {
                case EffectorType.None:
                    break;
                case EffectorType.Radial:
                    Power = reader.ReadInt16().DecompresseShortToFloat();
                    Power2 = reader.ReadInt16().DecompresseShortToFloat();
                    Radius = reader.ReadInt16().DecompresseShortToFloat();
                    Radius2 = reader.ReadInt16().DecompresseShortToFloat();
                    break;
                case EffectorType.ToDirection:
                    Direction = new NetworkCompressionExtensions.CompressedVectorDirectionXYZ(reader).ToVector3();
                    MaxWiggleShift = reader.ReadInt16().DecompresseShortToFloat();
                    break;
            }
        }

        public void StartAffectFor(Transform body, TimeRange time = null)
        {
            if (time == null)
                time = Timing;

            time.GetCallback()
                .OnFixedUpdate(t => { ProccessFixedUpdate(t, body); })
                .OnStart(() => { ProccessOnStart(time); })
                .OnEnd(ProccessOnFinish)
                .Start();
        }


        protected void ProccessFixedUpdate(float deltaFixedTime, Transform body)
        {
            // A body that is null or destroyed is skipped, so the callback can keep firing after
            // the target is gone.
            if(body == null)
                return;

            switch (Type)
            {
                case EffectorType.Radial:
                    var dirt = body.position - Position;
                    float len = dirt.magnitude;
                    // The shift applies only strictly between the inner and outer radius, which
                    // also keeps Radius - Radius2 positive in the division below.
                    if (len < Radius && len > Radius2)
                    {
                        // The strength moves from Power2 at the inner radius to Power at the outer
                        // radius, and the minus sign pulls the body toward Position when the
                        // values are positive. For example, with Radius 10, Radius2 2, Power 4,
                        // Power2 0 and distance 6, t is 0.5 and the strength is 2, so the body
                        // moves 2 units per second inward.
                        var shift = -Mathf.Lerp(Power2, Power, (len - Radius2)/(Radius - Radius2)) * (dirt/len) *
                                    deltaFixedTime;
                        body.position = body.position + shift;
                    }

                    break;

                case EffectorType.ToDirection:
                    // MaxWiggleShift is a travel budget that this branch spends, so the same
                    // instance stops moving bodies once the budget runs out. With a budget of 1,
                    // Power 2 and a step of 0.02, each step spends 0.04, which gives about 25
                    // steps.
                    if (MaxWiggleShift > 0)
                    {
                        var wigglePower = deltaFixedTime*Power;
                        body.position = body.position + Direction*wigglePower;
                        MaxWiggleShift -= wigglePower;
                    }

                    break;
            }
        }

        protected void ProccessOnStart(TimeRange time)
        {
            if (Type == EffectorType.Radial)
            {
                // Draws debug lines for time.Delay that mark the centre and the span from the
                // inner to the outer radius along four horizontal axes.
                Debug.DrawRay(Position, Vector3.up*5, Color.white, time.Delay);
                foreach (var dir in new Vector3[] {Vector3.left, Vector3.right, Vector3.back, Vector3.forward})
                {
                    Debug.DrawLine(Position + dir * Radius, Position + dir * Radius2, Color.white, time.Delay);
                }
            }
        }

        protected void ProccessOnFinish()
        {
        }
    }

}
