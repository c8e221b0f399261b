/*
 * Damage record holding a byte category, a ushort subtype, an application code and an amount.
 */
using UnityEngine;

namespace Game.Code.Scripts.Random
{
    public struct Damage
    {
        public byte SuperType;
        public ushort SubType;
        public byte ApplyType;
        public float Value;
    }
}
