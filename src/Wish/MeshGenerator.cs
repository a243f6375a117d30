using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Builds an item's mesh from its sprite; flip and reverse mirror it.
    /// </summary>
    public class MeshGenerator : MonoBehaviour
    {
        public bool flip;
        public bool reverse;
    }
}
