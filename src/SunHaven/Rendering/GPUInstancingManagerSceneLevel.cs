using UnityEngine;
using System.Collections.Generic;
using Wish;

namespace SunHaven.Rendering
{
	// when we call AddItem, this script accepts info about the item and add it to a queue to be rendered

	public class GPUInstancingManagerSceneLevel : MonoBehaviour
	{
		public static GPUInstancingManagerSceneLevel Instance = null;

		private ComputeBuffer plantPropertiesBuffer = null;

		// growing the buffer too frequently can cause frame stuttering

		public bool renderingEnabled = true;

		private int plantArraySize = 1000;
		private List<ItemType> itemTypes = new List<ItemType>();
		private Dictionary<PrefabType, ItemType> itemTypeDictionary = new Dictionary<PrefabType, ItemType>();

		public class ItemDetails
		{
			public Vector3 worldPosition;
			public Vector3 scale;
		}

		public class ItemType
		{
			public PrefabType prefabType;
			public SceneLevelInstancer sceneLevelInstancer;
			public List<ItemDetails> items; // item details per drop
			public bool changedSinceLastRender;
			public int startPlantID;
		}

		public struct PlantOptionalProperties
		{
			public float swayMode;
			public float swayUntil;
			public float direction;
		}

		/// <summary>
		/// Must match the shader struct's stride: three floats, 12 bytes per element.
		/// </summary>
		private const int bytesPerPlantOptionalProperties = sizeof(float) + sizeof(float) + sizeof(float); // bytes
		private const int plantArraySizePadding = 20; // used when we hit the array limit. This sets the new array limit to arraylimit+20
		private int currentPlantCounter = 0; // increments each time a plant that uses the player position material is added using AddItem
		private PlantOptionalProperties[] PlantOptionalPropertiesArray; // plant property data. Matches layout of shader struct of same name

		private bool anyTypeChangedSinceLastRender = false;

		void Awake()
		{
			// A second instance leaves the static reference unchanged but still creates its own
			// buffer.
			if (!Instance)
			{
				Instance = this;
			}
			ResetItems();
			InitializePlantOptionalPropertiesArray();
			InitializePlantPropertiesBuffer(); // for any subsequently added items this needs to be recalled
		}

		void Start()
		{

		}

		private void ResetItems()
		{
			itemTypes.Clear();
			itemTypeDictionary.Clear();
		}

		private bool ItemTypeExists(PrefabType prefabType)
		{
			bool foundIt = false;
			ItemType itemType;
			if (itemTypeDictionary.TryGetValue(prefabType, out itemType))
			{
				foundIt = true;
			}
			return foundIt;
		}

		void Update()
		{
			if (renderingEnabled)
			{
				DrawItems();
			}
		}

		private void DrawItems()
		{

			// The array is sized to plantArraySize elements while start IDs begin at 3, so the
			// counter plus those 3 slots is compared against the size before drawing.
			if (currentPlantCounter + 3 > plantArraySize)
			{
				ResizeBuffers(currentPlantCounter);
			}

			if (anyTypeChangedSinceLastRender)
			{
				SetStartPlantIndexes();
				anyTypeChangedSinceLastRender = false;
			}

			UpdatePlayerPropertiesInPlantPropertiesBuffer();

			// Every type gets BeginFrame before any DrawItem, and every EndFrame comes after all
			// draws; the three passes keep that order across types.
			foreach (ItemType itemType in itemTypes)
			{
				itemType.sceneLevelInstancer.BeginFrame(itemType.items.Count, itemType.changedSinceLastRender);
			}

			foreach (ItemType itemType in itemTypes)
			{
				// Item lists are resubmitted only for types changed since the last frame;
				// unchanged types pass the false flag to BeginFrame and EndFrame.
				if (itemType.changedSinceLastRender)
				{
					foreach (ItemDetails itemDetails in itemType.items)
					{
						itemType.sceneLevelInstancer.DrawItem(itemDetails.worldPosition, itemDetails.scale);
					}
				}
			}

			foreach (ItemType itemType in itemTypes)
			{
				itemType.sceneLevelInstancer.EndFrame(itemType.changedSinceLastRender);
				ItemType itemType2;
				// Clears the flag only after EndFrame has used it this frame.
				if (itemType.changedSinceLastRender && itemTypeDictionary.TryGetValue(itemType.prefabType, out itemType2))
				{
					itemType2.changedSinceLastRender = false;
				}
			}
		}

		public void AddItem(PrefabType prefabType, Vector3 worldPosition, Vector3 localScale)
		{
			ItemType itemType;

			if (!itemTypeDictionary.TryGetValue(prefabType, out itemType))
			{
				itemType = new ItemType();
				itemType.prefabType = prefabType;
				itemType.sceneLevelInstancer = new SceneLevelInstancer(prefabType.mesh, prefabType.material, 0, prefabType.layer, prefabType.shadowCastingMode, prefabType.receiveShadows);
				itemType.items = new List<ItemDetails>();
				itemTypes.Add(itemType);
				itemTypeDictionary.Add(prefabType, itemType);
				// The buffer is bound once when the type is first registered; later resizes rebind
				// it through ResizeBuffers.
				if (prefabType.setPlayerPositionMaterial)
				{
					SetBufferMaterialPlantProperties(prefabType.material);
				}
			}

			ItemDetails itemDetails = new ItemDetails();
			itemDetails.worldPosition = worldPosition;
			itemDetails.scale = localScale;

			itemType.items.Add(itemDetails);
			itemType.changedSinceLastRender = true;
			anyTypeChangedSinceLastRender = true;
			
			// Only player-position plants take buffer slots, so other types never cause a resize.
			if (prefabType.setPlayerPositionMaterial)
			{
				currentPlantCounter++;
			}
		}

		private void OnDestroy()
		{
			ReleaseResources();
			foreach (ItemType itemType in itemTypes)
			{
				itemType.sceneLevelInstancer.ReleaseResources();

				// Resets the start ID on the material asset so it does not keep a scene-specific
				// offset once this manager is gone.
				try // cause an error if the user has deleted the material
				{
					if (itemType.prefabType.setPlayerPositionMaterial)
					{
						itemType.prefabType.material.SetFloat("_startPlantID", 0);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogWarning(e);
				}
			}
		}

		private void InitializePlantOptionalPropertiesArray()
		{
			PlantOptionalPropertiesArray = new PlantOptionalProperties[plantArraySize];

			for (int i = 0; i < plantArraySize; i++)
			{
				PlantOptionalPropertiesArray[i].swayMode = 0f;
				PlantOptionalPropertiesArray[i].swayUntil = 0f;
				PlantOptionalPropertiesArray[i].direction = 0f;
			}
		}

		private void InitializePlantPropertiesBuffer()
		{
			// Clears any earlier random-write binding before binding the new buffer to slot 1.
			Graphics.ClearRandomWriteTargets();

			plantPropertiesBuffer = new ComputeBuffer(plantArraySize, bytesPerPlantOptionalProperties);
			plantPropertiesBuffer.SetData(PlantOptionalPropertiesArray); // push through the chunky stuff to be changed in the GPU
			Graphics.SetRandomWriteTarget(1, plantPropertiesBuffer, false);
		}

        private void UpdatePlayerPropertiesInPlantPropertiesBuffer()
        {
			if(Wish.Player.Instance != null)
			{
            	// Slots 0 and 1 hold player data, not plant data: slot 0 carries the hit position
            	// and slot 1 the velocity, packed into the first two float fields.
            	PlantOptionalPropertiesArray[0].swayMode = Wish.Player.Instance.HitPosition.x;
            	PlantOptionalPropertiesArray[0].swayUntil = Wish.Player.Instance.HitPosition.y;
            	PlantOptionalPropertiesArray[0].direction = 0;

            	PlantOptionalPropertiesArray[1].swayMode = Wish.Player.Instance.Velocity.x;
            	PlantOptionalPropertiesArray[1].swayUntil = Wish.Player.Instance.Velocity.y;
            	PlantOptionalPropertiesArray[1].direction = 0;

            	// Uploads only the first two elements, so per-plant entries already on the GPU are
            	// not overwritten each frame.
            	plantPropertiesBuffer.SetData(PlantOptionalPropertiesArray, 0, 0, 2);
			}

			
        }

        private void ResizeBuffers(int maxToRender)
		{
			// plant properties is the only buffer dynamically created - this array is write only

			// taking the buffer out of use long enough to adjust it is a processing overhead.
			// so we want to reserve space in the list that will never be reached to hardly ever employ this method

			plantPropertiesBuffer.Release();
			
			// Grows to the needed count plus 20, so each resize leaves headroom and the next 20
			// additions do not trigger another reallocation.
			plantArraySize = maxToRender + plantArraySizePadding;
			// Rebuilding the array zeroes every plant entry; only slots 0 and 1 get refilled,
			// during the next frame's player update.
			InitializePlantOptionalPropertiesArray();
			InitializePlantPropertiesBuffer();

			// A new ComputeBuffer object must be rebound on every material that reads it, or those
			// materials keep referencing the released buffer.
			foreach (ItemType itemType in itemTypes)
			{
				if (itemType.prefabType.setPlayerPositionMaterial)
				{
					SetBufferMaterialPlantProperties(itemType.prefabType.material);
				}
			}
		}

		private void SetBufferMaterialPlantProperties(Material itemMaterial)
		{
			itemMaterial.SetPass(0);
			itemMaterial.SetBuffer("_PlantProperties", plantPropertiesBuffer);
		}

		private void SetBufferMaterialStartPlantID(ItemType itemType)
		{
			// the rest of the buffer should be set up before drawing the player plants
			// set the local material _startPlantID property.
			// call only when the list of plants has changed
			itemType.prefabType.material.SetPass(0);
			itemType.prefabType.material.SetFloat("_startPlantID", itemType.startPlantID);
		}

		private bool HaveAnyItemTypesChangedSinceLastRender()
		{
			bool itemTypeChanged = false;
			foreach (ItemType itemType in itemTypes)
			{
				if (itemType.changedSinceLastRender)
				{
					itemTypeChanged = true;
				}
			}
			return itemTypeChanged;
		}

		private void SetStartPlantIndexes()
		{
			// set the start index for the grass
			int startPlant = 3;
			foreach (ItemType itemType in itemTypes)
			{
				if (itemType.prefabType.setPlayerPositionMaterial)
				{
					itemType.startPlantID = startPlant;
					startPlant += itemType.items.Count;
					SetBufferMaterialStartPlantID(itemType);
				}
			}
		}

		public void ReleaseResources()
		{
			Graphics.ClearRandomWriteTargets();
			if (plantPropertiesBuffer != null)
			{
				plantPropertiesBuffer.Release();
				plantPropertiesBuffer = null;
			}
		}

		public void ListUsageToDebugLog()
		{
			Debug.Log("itemTypes.Count=" + itemTypes.Count);

			foreach (ItemType itemType in itemTypes)
			{
				Debug.Log("itemType.items.Count=" + itemType.items.Count + " for " + itemType.prefabType.prefabName);
			}
		}
	}
}
