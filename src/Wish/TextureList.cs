/*
 * Defines two ScriptableObject asset types that can be created from the Create menu. AssetLister
 * holds a texture array plus separate DXT and ASTC texture lists; SceneLister holds nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System;
using I2.Loc;

namespace Wish
{
    [Serializable]
    [CreateAssetMenu(fileName = "AssetLister", menuName = "AssetLister", order = 0)]
    public class AssetLister : ScriptableObject
    {
        public Texture[] allTextures;
        public List<Texture> allDxtTextures = new List<Texture>();
        public List<Texture> allAstcTextures = new List<Texture>();
    }

    [Serializable]
    [CreateAssetMenu(fileName = "SceneLister", menuName = "SceneLister", order = 0)]
    public class SceneLister : ScriptableObject
    {
    }
}
