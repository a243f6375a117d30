/*
 * On start, gives this renderer's own material instance random _SwayAmount and _SwaySpeed values.
 * The int overload of Random.Range yields whole numbers from 0 to 19.
 */
using UnityEngine;

namespace ProjectR {
	public class ShaderSwayController : MonoBehaviour {
		private Renderer objectRenderer;
		private Material objectMaterial;
		private void Start() {
			objectRenderer = GetComponent<Renderer>();
			objectMaterial = objectRenderer.material;
			objectMaterial.SetFloat("_SwayAmount", Random.Range(0, 20));
			objectMaterial.SetFloat("_SwaySpeed", Random.Range(0, 20));
		}
	}
}
