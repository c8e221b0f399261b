/*
 * Physical subtype flags, one bit each, all in the low byte of a ushort.
 */
using UnityEngine;

namespace Game.Code.Scripts.Random
{
    public static class PhysicalType
    {
        public const ushort NONE = 0;
        public const ushort HACK = 1;
        public const ushort SLASH = 2;
        public const ushort CRUSH = 4;
        public const ushort PIERCE = 8;
        public const ushort e0 = 16;
        public const ushort e1 = 32;
        public const ushort e2 = 64;
        public const ushort e3 = 128;
        /// <summary>
        /// ALL is 0xFF, the OR of every bit from 1 through 128.
        /// </summary>
        public const ushort ALL = 255;
    }
}
