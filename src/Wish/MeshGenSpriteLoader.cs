using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Loads the sprite that a MeshGenerator on the same graphics builds from.
    /// </summary>
    public class MeshGenSpriteLoader : MonoBehaviour
    {
    }
}
