/*
 * Holds a damage amount as a 32-bit integer together with its DamageType.
 */
using System;

namespace Game
{
    public class Damage
    {
        public Int32 value;

        public DamageType type;
    }
}
