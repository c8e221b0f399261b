/*
 * Byte damage categories: PHYSICAL, MAGICAL and HEAL are distinct single bits, and TRUE is zero.
 */
using UnityEngine;

namespace Game.Code.Scripts.Random
{
    public static class SuperType
    {
        public const byte TRUE = 0;
        public const byte PHYSICAL = 2;
        public const byte MAGICAL = 4;
        public const byte HEAL = 8;
    }
}
