using System;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One point of a walking path.
    /// </summary>
    [Serializable]
    public class PathDescription : ICloneable
    {
        public Vector2 location;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
