/*
 * Carries a skill direction as three floats and sends it over the network as a dictionary.
 * Serialize packs each component into a short. The ProcessContext constructor reads the x, y and z
 * keys back and unpacks them, so a round trip keeps only the precision of the short encoding.
 */
using Core.Helpers;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public class SkillDirectionData
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3 Direction => new Vector3(X, Y, Z);

        public SkillDirectionData(Vector3 direction)
        {
            X = direction.x;
            Y = direction.y;
            Z = direction.z;
        }

        /// <summary>
        /// UsedImplicitly tells JetBrains tools that this constructor is reached without a direct
        /// call, so they do not report it.
        /// </summary>
        [UsedImplicitly]
        public SkillDirectionData(ProcessContext context)
        {
            X = context.Get<short>("x").DecompresseShortToFloat();
            Y = context.Get<short>("y").DecompresseShortToFloat();
            Z = context.Get<short>("z").DecompresseShortToFloat();
        }

        public Dictionary<string, object> Serialize()
        {
            var ctx = new Dictionary<string, object>
            {
                { "SDir", true },
                { "x", X.CompresseFloatToShort() },
                { "y", Y.CompresseFloatToShort() },
                { "z", Z.CompresseFloatToShort() }
            };

            return ctx;
        }
    }
}
