/*
 * Magical subtype flags, one bit each, all in the high byte of a ushort.
 */
using UnityEngine;

namespace Game.Code.Scripts.Random
{
    public static class MagicalType
    {
        public const ushort NONE = 0;
        public const ushort WIND = 256;
        public const ushort WATER = 512;
        public const ushort EARTH = 1024;
        public const ushort ICE = 2048;
        public const ushort FIRE = 4096;
        public const ushort e0 = 8192;
        public const ushort e1 = 16384;
        public const ushort e2 = 32768;
        /// <summary>
        /// ALL is 0xFF00, every bit from 256 through 32768, so it never overlaps the physical flags
        /// in the low byte.
        /// </summary>
        public const ushort ALL = 65280;
    }
}
