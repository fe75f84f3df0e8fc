/*
 * An immutable two-value record used by AntiGrav to remember a rigidbody's gravity scale and mass.
 * Equality and hashing compare both values with the default comparers.
 */
using System;
using System.Collections.Generic;

namespace Ragdoll.Boosts
{
    sealed class Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
    {
        #region FIELDS

        readonly TFirst _gravity;
        readonly TSecond _mass;

        #endregion

        #region METHODS

        internal Pair(TFirst gravity, TSecond mass)
        {
            _gravity = gravity;
            _mass = mass;
        }

        internal TFirst Gravity
        {
            get { return _gravity; }
        }

        internal TSecond Mass
        {
            get { return _mass; }
        }

        public bool Equals(Pair<TFirst, TSecond> other)
        {
            if (other == null)
            {
                return false;
            }

            // Two pairs are equal only when both components match by their types' default
            // equality.
            return EqualityComparer<TFirst>.Default.Equals(Gravity, other.Gravity) && EqualityComparer<TSecond>.Default.Equals(Mass, other.Mass);
        }

        public override bool Equals(object o)
        {
            return Equals(o as Pair<TFirst, TSecond>);
        }

        public override int GetHashCode()
        {
            // Combines the two hashes. For example, component hashes 2 and 5 give 2 * 37 + 5 = 79,
            // so swapping the values changes the result.
            return EqualityComparer<TFirst>.Default.GetHashCode(_gravity) * 37 + EqualityComparer<TSecond>.Default.GetHashCode(_mass);
        }

        #endregion
    }
}
