/*
 * Serializable record of one placed item: its asset type, position and scale.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace SunHaven.Rendering
{
	[System.Serializable]
	public class PureDataSceneItem
	{
		public PrefabType prefabType;
		public Vector3 position = Vector3.zero;
		public Vector3 scale = Vector3.one;
	}
}
