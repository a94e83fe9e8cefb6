/*
 * Holds a pair of serializable vectors, an origin and a size, as a read-only value type. Two
 * volumes are equal when both vectors compare equal with the vector == operator, and the hash code
 * mixes both vectors.
 */
using System;
using UnityEngine;

namespace SimpleLightProbePlacer {
    [Serializable]
    public struct Volume {
        /// <summary>
        /// SerializeField lets Unity save these private fields with the asset, while the properties
        /// below give only read access.
        /// </summary>
        [SerializeField]
        private Vector3 m_origin;

        [SerializeField]
        private Vector3 m_size;
        
        public Volume(Vector3 origin, Vector3 size) {
            m_origin = origin;
            m_size = size;
        }
        
        public Vector3 Origin {
            get { return m_origin; }
        }
        
        public Vector3 Size {
            get { return m_size; }
        }
        
        /// <summary>
        /// Both operators pass to Equals(Volume), so they use the same vector comparison as the
        /// rest of the equality members.
        /// </summary>
        public static bool operator ==(Volume left, Volume right) {
            return left.Equals(right);
        }

        public static bool operator !=(Volume left, Volume right) {
            return !left.Equals(right);
        }

        public bool Equals(Volume other) {
            return Origin == other.Origin && Size == other.Size;
        }

        public override bool Equals(object obj) {
            return !ReferenceEquals(null, obj) && obj is Volume && Equals((Volume) obj);
        }

        public override int GetHashCode() {
            unchecked {
                // The origin hash is multiplied by 397 and XORed with the size hash; unchecked
                // lets the multiply wrap on overflow instead of throwing.
                return (Origin.GetHashCode() * 397) ^ Size.GetHashCode();
            }
        }
        
        public override string ToString() {
            return string.Format("Origin: {0}, Size: {1}", Origin, Size);
        }
    }

}
