/*
 * Tints renderers by writing a hue, saturation and value rotation into shader properties as nine
 * per-channel coefficients. It also maps a team and a local-player flag to preset shift vectors. A
 * shift vector carries the hue in degrees in x, a saturation factor in y and a value factor in z.
 */
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public static class ColorShift
    {
        private static readonly Vector3 teamateBlue;

        private static readonly Vector3 selfBlue;

        private static readonly Vector3 red;

        private static readonly Vector3 teamateOrange;

        private static readonly Vector3 selfOrange;

        static ColorShift()
        {
            teamateBlue = new Vector3(0f, 1f, 1f);
            selfBlue = new Vector3(23f, 1.1f, 1.4f);
            red = new Vector3(219f, 2.3f, 0.65f);
            teamateOrange = new Vector3(170f, 1.5f, 1.26f);
            selfOrange = new Vector3(160f, 1.4f, 1.9f);
        }

        private const float S = 2.6f;
        private const float V = 1.05f;

        public static void ShiftColors(Vector3 shift, Renderer[] renderers)
        {
            if (renderers == null)
            {
                return;
            }
            foreach (var renderer in renderers)
            {
                ShiftColors(shift, renderer);
            }
        }

        public static void ShiftColors(Vector3 shift, Renderer r)
        {
            // Particle renderers, renderers named shadow and renderers on the FogOfWarMask sorting
            // layer are skipped. The renderer itself must not be null.
            if (r.GetComponent<ParticleSystem>() != null || r.name == "shadow" || r.sortingLayerName == "FogOfWarMask")
            {
                return;
            }

            // Coefficients are assigned, not accumulated, so reaching the same material through
            // both material and materials leaves the same values.
            ChangeMaterial(r.material, shift.x, shift.y, shift.z);

            foreach (Material material in r.materials)
            {
                ChangeMaterial(material, shift.x, shift.y, shift.z);
            }
        }

        public static Vector3 GetColorShift(Team team, bool isLocalPlayer)
        {
            // Team0 and Team1 each split on the local-player flag; Neutral and any other team get
            // the red preset.
            switch (team)
            {
                case Team.Team0:
                    if (!isLocalPlayer)
                        return teamateBlue;
                    else
                        return selfBlue;
                case Team.Team1:
                    if (!isLocalPlayer)
                        return teamateOrange;
                    else
                        return selfOrange;
                case Team.Neutral:
                    return red;
                default:
                    return red;
            }
        }

        public static void ChangeMaterial(Material material, float shift, float s = S, float v = V)
        {
            // Materials without the _Ret property are left untouched.
            if (!material.HasProperty("_Ret"))
            {
                return;
            }
			
            // The hue in degrees is turned into radians. Example: shift 0, s 1 and v 1 give vsu 1
            // and vsw 0, so Rr, Gg and Bb are 1 and the other six are 0, which is the identity.
            // With the defaults 2.6 and 1.05 the result is not the identity, even at hue 0.
            float vsu = v * s * Mathf.Cos(3.14159265f / 180 * shift);
            float vsw = v * s * Mathf.Sin(3.14159265f / 180 * shift);

            material.SetFloat("_Rr", .299f * v + (.701f * vsu) + (.168f * vsw));
            material.SetFloat("_Rg", .587f * v - (.587f * vsu) + (.330f * vsw));
            material.SetFloat("_Rb", .114f * v - (.114f * vsu) - (.497f * vsw));

            material.SetFloat("_Gr", .299f * v - (.299f * vsu) - (.328f * vsw));
            material.SetFloat("_Gg", .587f * v + (.413f * vsu) + (.035f * vsw));
            material.SetFloat("_Gb", .114f * v - (.114f * vsu) + (.292f * vsw));

            material.SetFloat("_Br", .299f * v - (.300f * vsu) + (1.25f * vsw));
            material.SetFloat("_Bg", .587f * v - (.588f * vsu) - (1.05f * vsw));
            material.SetFloat("_Bb", .114f * v + (.886f * vsu) - (.203f * vsw));
        }
    }
}
