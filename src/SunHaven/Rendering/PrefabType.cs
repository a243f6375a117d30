/*
 * Editor-created asset describing one kind of instanced item: the mesh, material, layer and shadow
 * settings the scene-level manager draws it with, and the key it groups items by.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SunHaven.Rendering
{
    [CreateAssetMenu(fileName = "New Prefab Type", menuName = "PureData/PrefabType")]
    public class PrefabType : ScriptableObject

    {
        public enum prefabSection
        {
            Unknown,
            Trees,
            Cliffs,
            Decals,
            GrassProps,
            EnvironmentProps,
        }

        public string prefabName;
        public prefabSection prefabSectionInScene;
        public Mesh mesh;
        public Material material;
        public int layer;
        /// <summary>
        /// When set, the manager binds its shared _PlantProperties buffer to the material and
        /// assigns the type a _startPlantID offset.
        /// </summary>
        public bool setPlayerPositionMaterial;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    }
}
