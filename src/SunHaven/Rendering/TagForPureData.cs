/*
 * Marks a GameObject with the PrefabType value it should be treated as.
 */
using UnityEngine;
using SunHaven.Rendering;

namespace SunHaven.Rendering
{
    public class TagForPureData : MonoBehaviour
    {
        public PrefabType prefabType;
    }
}
