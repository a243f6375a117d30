using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Base of the scene's characters and props; Renderer is the first renderer on it or below
    /// it.
    /// </summary>
    public class Entity : MonoBehaviour
    {
        public Renderer Renderer { get; private set; }

        protected virtual void Awake()
        {
            Renderer = GetComponentInChildren<Renderer>();
        }
    }
}
