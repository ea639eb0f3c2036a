/*
 * GetNoise hashes the eight corners of the lattice cell around the point to values in [0,1] and
 * blends them trilinearly, after Smooth eases each fraction. Equal inputs always give equal
 * output, because no seed or state is used.
 */
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Smooth value noise in [0,1]: random values on the integer lattice, blended with smoothstep.
    /// </summary>
    public static class Noise
    {
        public static float GetNoise(float x, float y, float z)
        {
            // FloorToInt keeps negative points in the right cell: -0.5 gives cell -1 and fraction
            // 0.5.
            int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y), zi = Mathf.FloorToInt(z);
            float u = Smooth(x - xi), v = Smooth(y - yi), w = Smooth(z - zi);
            float a = Mathf.Lerp(Mathf.Lerp(Hash(xi, yi, zi), Hash(xi + 1, yi, zi), u),
                Mathf.Lerp(Hash(xi, yi + 1, zi), Hash(xi + 1, yi + 1, zi), u), v);
            float b = Mathf.Lerp(Mathf.Lerp(Hash(xi, yi, zi + 1), Hash(xi + 1, yi, zi + 1), u),
                Mathf.Lerp(Hash(xi, yi + 1, zi + 1), Hash(xi + 1, yi + 1, zi + 1), u), v);
            return Mathf.Lerp(a, b, w);
        }

        static float Smooth(float t)
        {
            // t = 0.25 gives 0.0625 × 2.5 = 0.15625; 0, 0.5 and 1 map to themselves, with zero
            // slope at both ends.
            return t * t * (3 - 2 * t);
        }

        static float Hash(int x, int y, int z)
        {
            unchecked
            {
                int h = x * 374761393 + y * 668265263 + z * 1274126177;
                h = (h ^ (h >> 13)) * 1103515245;
                h ^= h >> 16;
                // The low 24 bits divided by their maximum give a value from 0 to 1.
                return (h & 0xFFFFFF) / (float)0xFFFFFF;
            }
        }
    }
}
