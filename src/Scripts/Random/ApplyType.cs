/*
 * Byte codes for how a value applies: as a flat amount, or as a percentage of the full, missing or
 * current amount.
 */
using UnityEngine;

namespace Game.Code.Scripts.Random
{
    public static class ApplyType
    {
        public const byte FLAT = 0;
        public const byte OF_FULL_PERCENTAGE = 1;
        public const byte OF_MISSING_PERCENTAGE = 2;
        public const byte OF_CURRENT_PERCENTAGE = 3;
    }
}
