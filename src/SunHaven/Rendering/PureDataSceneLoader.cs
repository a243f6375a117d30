/*
 * Converts legacy scene objects tagged with TagForPureData into PureDataSceneItem entries and
 * merged 2D colliders, and at runtime passes the stored entries to GPUInstancingManagerSceneLevel.
 * The editor buttons form a workflow over rootGameObject. First find the colliders object under
 * optimizationGameObject. Then run one of the AddTaggedItemsToPureDataLevel methods to fill
 * allPureDataSceneItems and copy solid colliders, and afterwards optionally delete the tagged
 * originals. That list is the state shared between editor and runtime: the add methods append to
 * it, ClearExistingPureDataItems empties it, and Start reads it. The remaining buttons only count
 * or report scene contents to the log.
 */
using System.Collections.Generic;

using UnityEngine;
using Sirenix.OdinInspector;


namespace SunHaven.Rendering
{
    // The intent of this helper script is to assist in the conversion of 
    // the scenes and associated prefab sections from legacy rendering 
    // models to the pure data rendering system.
    //
    // It accomplishes this goal by loading legacy prefab items and converting them
    // to pure data items, and then when called removing the tagged prefab items
    // from the scene.
    public class PureDataSceneLoader : MonoBehaviour
    {

        // Note: this static string is used where an unused string item
        // is required, such as a newly created game object name.
        static readonly string UnusedString = "c";



        /// <summary>
        /// Public, so Unity serializes it with the scene; entries built by the editor buttons
        /// persist and are read back in Start. Each entry holds a prefab type, a world position and
        /// a combined per-axis scale.
        /// </summary>
        public List<PureDataSceneItem> allPureDataSceneItems;

        // Note: the allowedPrefabTypes variable is a method of controlling
        // which items are converted and placed in the scene.  Currently
        // the algorithm ignores this variable if it is empty.
        public List<PrefabType> allowedPrefabTypes;


        [SerializeField, HideInInspector]
        private int pureDataLevel;

        /// <summary>
        /// Root of the level prefab hierarchy that every search, conversion and report in this
        /// class walks; each button dereferences it directly, so it must be assigned before any
        /// button is pressed.
        /// </summary>
        [SerializeField]
        GameObject rootGameObject;

        /// <summary>
        /// Parent of the colliders object: FindColliderGameObject searches its children,
        /// CreateNewCollidersSection attaches a new child to it, and RegenerateColliderMesh looks
        /// for the composite under it.
        /// </summary>
        [SerializeField]
        GameObject optimizationGameObject;
        /// <summary>
        /// Destination for copied colliders. Being private and unserialized, it holds nothing after
        /// a reload until FindColliderGameObject sets it, and both add methods parent new objects
        /// to it, so that button must run first; CreateNewCollidersSection is reached only when it
        /// is already set.
        /// </summary>
        GameObject collidersGameObject;

        /// <summary>
        /// Chooses between descriptive names for generated collider objects and the shared
        /// UnusedString name; it is false here and, being private and unserialized, is not shown in
        /// the inspector.
        /// </summary>
        bool useDebugInfoInColliderNames = false;

        /// <summary>
        /// These five fields are filled by FindSceneSubsections from same-named children of
        /// rootGameObject and are not serialized.
        /// </summary>
        GameObject subsectionTrees;
        GameObject subsectionCliffs;
        GameObject subsectionDecals;
        GameObject subsectionGrassProps;
        GameObject subsectionEnvironmentProps;


        /// <summary>
        /// Start runs once before the component's first Update, registering every stored entry with
        /// the instancing manager.
        /// </summary>
        private void Start()
        {
            LoadPureDataItems();
        }

        /// <summary>
        /// Does nothing when the list is null. A missing material or mesh only logs an error; the
        /// item is still passed to the manager.
        /// </summary>
        private void LoadPureDataItems()
        {
            if (allPureDataSceneItems != null)
            {
                foreach (PureDataSceneItem item in allPureDataSceneItems)
                {
                    if (item.prefabType.material == null)
                    {
                        Debug.LogError("Missing Material for PureData PrefabType=" + item.prefabType.name);
                    }
                    if (item.prefabType.mesh == null)
                    {
                        Debug.LogError("Missing Mesh for PureData PrefabType=" + item.prefabType.name);
                    }

                    // Only prefab type, position and scale are forwarded, the same three fields
                    // the add methods fill in.
                    GPUInstancingManagerSceneLevel.Instance.AddItem(item.prefabType, item.position, item.scale);
                }
            }
        }


        private void Init()
        {
        }



        // This boolean function attempts to find the collider game object 
        // to which the optimizationGameObject is attached.
        //
        // It returns false if the CompositeCollider2D is not found.
        [Button]
        bool FindColliderGameObject()
        {
            // Stays false unless a CompositeCollider2D is found on optimizationGameObject or a
            // descendant; GetComponentInChildren checks the object itself too and skips inactive
            // objects by default.
            bool returnValue = false;

            CompositeCollider2D compositeCollider2D = optimizationGameObject.GetComponentInChildren<CompositeCollider2D>();
            if (compositeCollider2D)
            {
                collidersGameObject = compositeCollider2D.gameObject;
                // A Unity object converts to bool as "exists and not destroyed", so this stores
                // true here.
                returnValue = compositeCollider2D;
            }
            return returnValue;
        }


        /// <summary>
        /// With Manual generation, set in CreateNewCollidersSection, the composite shape does not
        /// update as child colliders are added; this rebuilds it from the children marked
        /// usedByComposite. It looks the composite up again instead of using collidersGameObject,
        /// and does nothing if none is found.
        /// </summary>
        void RegenerateColliderMesh()
        {
            CompositeCollider2D compositeCollider2D = optimizationGameObject.GetComponentInChildren<CompositeCollider2D>();
            if (compositeCollider2D != null)
            {
                compositeCollider2D.GenerateGeometry();
            }
        }


        // This void function hierarchically navigates the rootGameObject (from a level prefab)
        // in order to find the subsections into which legacy prefabs are organized.  
        // It is used to set the related subsection member variables.
        [Button]
        void FindSceneSubsections()
        {
            // Transform.Find with a plain name only matches direct children of rootGameObject, so
            // a subsection nested deeper is not found.
            Transform transform = rootGameObject.transform.Find("Trees");
            if (transform != null)
            {
                subsectionTrees = transform.gameObject;
            }
            // Each field is only overwritten on success, so a value left by an earlier call
            // survives a failed search and also suppresses this error.
            if (subsectionTrees == null)
            {
                Debug.LogError("Subsection Trees not found in scene prefab.");
            }


            transform = rootGameObject.transform.Find("Cliffs");
            if (transform != null)
            {
                subsectionCliffs = transform.gameObject;
            }
            if (subsectionCliffs == null)
            {
                Debug.LogError("Subsection Cliffs not found in scene prefab.");
            }


            transform = rootGameObject.transform.Find("Decals");
            if (transform != null)
            {
                subsectionDecals = transform.gameObject;
            }
            if (subsectionDecals == null)
            {
                Debug.LogError("Subsection Decals not found in scene prefab.");
            }


            transform = rootGameObject.transform.Find("GrassProps");
            if (transform != null)
            {
                subsectionGrassProps = transform.gameObject;
            }
            // The lowercase spelling is tried only after the main spelling fails, so if both
            // children exist the first one wins.
            if (subsectionGrassProps == null)
            {
                // Note: test another possible case, as this has appeared differently in the scene prefabs.
                transform = rootGameObject.transform.Find("Grassprops");
                if (transform != null)
                {
                    subsectionGrassProps = transform.gameObject;
                }
                if (subsectionGrassProps == null)
                {
                    Debug.LogError("Subsection GrassProps/Grassprops not found in scene prefab.");
                }
            }


            transform = rootGameObject.transform.Find("EnvironmentProps");
            if (transform != null)
            {
                subsectionEnvironmentProps = transform.gameObject;
            }
            if (subsectionEnvironmentProps == null)
            {
                // Note: test another possible case, as this has appeared differently in the scene prefabs.
                transform = rootGameObject.transform.Find("Environmentprops");
                if (transform != null)
                {
                    subsectionEnvironmentProps = transform.gameObject;
                }
                if (subsectionEnvironmentProps == null)
                {
                    Debug.LogError("Subsection EnvironmentProps/Environmentprops not found in scene prefab.");
                }
            }
        }



        /// <summary>
        /// Reactivates every tagged object, including those switched off by
        /// AddTaggedItemsToPureDataLevel1, so that conversion can be repeated; objects removed by
        /// Level2 or DeleteTaggedItemsFromScene are gone and are not found here.
        /// </summary>
        [Button]
        void EnableDisabledTaggedGameObjects()
        {
            // Find all game objects that have one or more associated TagForPureData components.
            TagForPureData[] tagForPureDataComponents = rootGameObject.transform.GetComponentsInChildren<TagForPureData>(true);
            foreach (TagForPureData tagForPureData in tagForPureDataComponents)
            {
                tagForPureData.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Resets before a new conversion; running an add method twice without this appends
        /// duplicate entries and duplicate collider copies.
        /// </summary>
        [Button]
        void ClearExistingPureDataItems()
        {
            allPureDataSceneItems.Clear();

            ClearPureDataColliders();
        }


        /// <summary>
        /// Drops every copied collider at once by replacing the whole colliders object. When
        /// collidersGameObject is not set nothing is cleared and existing copies stay.
        /// </summary>
        void ClearPureDataColliders()
        {
            if (collidersGameObject != null)
            {
                // DestroyImmediate is used because these buttons run in the editor, where Destroy
                // does not take effect outside play mode.
                DestroyImmediate(collidersGameObject);

                CreateNewCollidersSection();

                Debug.Log("Resetting PureData Colliders.");
            }
        }


        /// <summary>
        /// Builds a fresh child named Colliders under optimizationGameObject carrying a solid,
        /// polygon-based composite collider.
        /// </summary>
        void CreateNewCollidersSection()
        {
            collidersGameObject = new GameObject();
            collidersGameObject.transform.SetParent(optimizationGameObject.transform);
            collidersGameObject.name = "Colliders";

            CompositeCollider2D compositeCollider2D = collidersGameObject.AddComponent(typeof(CompositeCollider2D)) as CompositeCollider2D;
            compositeCollider2D.isTrigger = false;
            // Manual generation means the merged geometry changes only when GenerateGeometry is
            // called, which RegenerateColliderMesh does once at the end of each add method rather
            // than after every added child.
            compositeCollider2D.generationType = CompositeCollider2D.GenerationType.Manual;
            compositeCollider2D.geometryType = CompositeCollider2D.GeometryType.Polygons;
            compositeCollider2D.offset = Vector2.zero;
            compositeCollider2D.usedByEffector = false;

            // Adding a CompositeCollider2D makes Unity add the Rigidbody2D it requires, so this
            // lookup finds one; Static keeps the merged colliders fixed in place.
            collidersGameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }


        /// <summary>
        /// First conversion pass. For every tagged object, active or not, it appends a
        /// PureDataSceneItem, copies its non-trigger box and polygon colliders under
        /// collidersGameObject, and deactivates the original. It does not apply the
        /// allowedPrefabTypes filter and copies colliders even when they are disabled, unlike
        /// Level2.
        /// </summary>
        [Button]
        void AddTaggedItemsToPureDataLevel1()
        {
            // Find all game objects that have one or more associated TagForPureData components.
            TagForPureData[] tagForPureDataComponents = rootGameObject.transform.GetComponentsInChildren<TagForPureData>(true);
            // The array is filled before the loop, so deactivating objects inside it does not
            // change which items are processed.
            foreach (TagForPureData tagForPureData in tagForPureDataComponents)
            {
                Debug.Log("gameObject.name=" + tagForPureData.gameObject.name + " is tagged for pure data.");

                // Place the pure data item into the list, converting legacy scene prefab into pure data item format.
                MeshRenderer[] meshRendererItems = tagForPureData.gameObject.transform.GetComponentsInChildren<MeshRenderer>(true);

                // Worked example: a tagged object at world (10, 5, 0) with local scale (2, 2, 1)
                // and a first child renderer at local position (0, 0.5, 0) with local scale (1.5,
                // 1.5, 1) gives item position (10, 5.5, 0) and scale (3, 3, 1). The child's local
                // offset is added as it is, without the parent's scale or rotation applied to it.
                Vector3 meshRendererItemsPosition = Vector3.zero;
                Vector3 meshRendererItemsScale = Vector3.one;
                // GetComponentsInChildren also returns a renderer on the tagged object itself, and
                // it comes first. Only element 0 is used. With no renderer, or one on the tagged
                // object itself, the defaults give a zero offset and unit scale.
                if ((meshRendererItems != null) && (meshRendererItems.Length > 0) && (meshRendererItems[0].gameObject != tagForPureData.gameObject))
                {
                    meshRendererItemsPosition = meshRendererItems[0].transform.localPosition;
                    meshRendererItemsScale = meshRendererItems[0].transform.localScale;
                }

                PureDataSceneItem pureDataItem = new PureDataSceneItem();
                pureDataItem.prefabType = tagForPureData.prefabType;

                pureDataItem.position = tagForPureData.gameObject.transform.position + meshRendererItemsPosition;

                // Scale is multiplied per axis from localScale values, so scale inherited from the
                // tagged object's own parents is not included.
                pureDataItem.scale.x = tagForPureData.gameObject.transform.localScale.x * meshRendererItemsScale.x;
                pureDataItem.scale.y = tagForPureData.gameObject.transform.localScale.y * meshRendererItemsScale.y;
                pureDataItem.scale.z = tagForPureData.gameObject.transform.localScale.z * meshRendererItemsScale.z;

                allPureDataSceneItems.Add(pureDataItem);


                BoxCollider2D legacyBoxCollider2D = tagForPureData.gameObject.GetComponent<BoxCollider2D>();
                // Triggers are skipped, so only solid colliders reach the merged collision shape.
                // Only the first BoxCollider2D on the tagged object itself is read; colliders on
                // its children are not copied.
                if ((legacyBoxCollider2D != null) && (!legacyBoxCollider2D.isTrigger))
                {
                    GameObject destinationGameObject = new GameObject();
                    // Each copy gets its own child object that takes the tagged object's world
                    // position and rotation and its local scale, so the copied offset and size are
                    // applied relative to that placement.
                    destinationGameObject.transform.SetParent(collidersGameObject.transform);

                    destinationGameObject.transform.position = tagForPureData.gameObject.transform.position;
                    destinationGameObject.transform.rotation = tagForPureData.gameObject.transform.rotation;
                    destinationGameObject.transform.localScale = tagForPureData.gameObject.transform.localScale;

                    BoxCollider2D destinationBoxCollider2D = destinationGameObject.AddComponent<BoxCollider2D>();

                    destinationBoxCollider2D.isTrigger = false;
                    destinationBoxCollider2D.usedByEffector = false;
                    // usedByComposite folds this collider into the CompositeCollider2D on
                    // collidersGameObject instead of letting it act on its own.
                    destinationBoxCollider2D.usedByComposite = true;

                    destinationBoxCollider2D.offset = legacyBoxCollider2D.offset;
                    destinationBoxCollider2D.size = legacyBoxCollider2D.size;
                    destinationBoxCollider2D.edgeRadius = legacyBoxCollider2D.edgeRadius;
                    destinationBoxCollider2D.sharedMaterial = legacyBoxCollider2D.sharedMaterial;
                    destinationBoxCollider2D.autoTiling = legacyBoxCollider2D.autoTiling;

                    // Every copy gets the same short name unless debug names are turned on;
                    // nothing in this class looks these objects up by name.
                    if (useDebugInfoInColliderNames)
                    {
                        destinationGameObject.name = "BoxCollider for " + tagForPureData.gameObject.name;
                    }
                    else
                    {
                        destinationGameObject.name = UnusedString;
                    }
                }

                // A tagged object carrying both collider types produces two separate copies.
                PolygonCollider2D polygonCollider2D = tagForPureData.gameObject.GetComponent<PolygonCollider2D>();
                if ((polygonCollider2D != null) && (!polygonCollider2D.isTrigger))
                {
                    GameObject destinationGameObject = new GameObject();
                    destinationGameObject.transform.SetParent(collidersGameObject.transform);

                    destinationGameObject.transform.position = tagForPureData.gameObject.transform.position;
                    destinationGameObject.transform.rotation = tagForPureData.gameObject.transform.rotation;
                    destinationGameObject.transform.localScale = tagForPureData.gameObject.transform.localScale;

                    PolygonCollider2D destinationPolygonCollider2D = destinationGameObject.AddComponent<PolygonCollider2D>();

                    destinationPolygonCollider2D.isTrigger = false;
                    destinationPolygonCollider2D.usedByEffector = false;
                    destinationPolygonCollider2D.usedByComposite = true;

                    destinationPolygonCollider2D.offset = polygonCollider2D.offset;
                    destinationPolygonCollider2D.sharedMaterial = polygonCollider2D.sharedMaterial;
                    destinationPolygonCollider2D.autoTiling = polygonCollider2D.autoTiling;
                    // pathCount is copied before points, so the path count is set before the point
                    // list is assigned; points is the first path, and the others follow.
                    destinationPolygonCollider2D.pathCount = polygonCollider2D.pathCount;
                    destinationPolygonCollider2D.points = polygonCollider2D.points;
                    // Starts at 1 because path 0 was already set through points; for a pathCount
                    // of 3, paths 1 and 2 are copied here.
                    for (int i = 1; i < polygonCollider2D.pathCount; i++)
                    {
                        destinationPolygonCollider2D.SetPath(i, polygonCollider2D.GetPath(i));
                    }

                    if (useDebugInfoInColliderNames)
                    {
                        destinationGameObject.name = "PolyCollider for " + tagForPureData.gameObject.name;
                    }
                    else
                    {
                        destinationGameObject.name = UnusedString;
                    }
                }

                // Deactivation instead of deletion keeps the legacy object recoverable through
                // EnableDisabledTaggedGameObjects, and the next search still finds it because
                // inactive objects are included.
                tagForPureData.gameObject.SetActive(false);
            }

            Debug.Log("PureData items populated into allPureDataSceneItems List.");

            // Runs once after all copies are added, so the merged shape reflects every new
            // collider.
            RegenerateColliderMesh();
        }


        /// <summary>
        /// Second conversion pass. It converts the same way as Level1, with three differences: only
        /// prefab types accepted by PrefabTypeIsAllowed are converted, only enabled colliders are
        /// copied, and each converted original is destroyed instead of deactivated, so the pass
        /// cannot be repeated on the same objects.
        /// </summary>
        [Button]
        void AddTaggedItemsToPureDataLevel2()
        {
            // Find all game objects that have one or more associated TagForPureData components.
            TagForPureData[] tagForPureDataComponents = rootGameObject.transform.GetComponentsInChildren<TagForPureData>(true);
            foreach (TagForPureData tagForPureData in tagForPureDataComponents)
            {
                // A type left out of allowedPrefabTypes is not touched: it gets no entry and no
                // collider copy, and its original stays in the scene for a later pass.
                if (PrefabTypeIsAllowed(tagForPureData.prefabType))
                {
                    Debug.Log("gameObject.name=" + tagForPureData.gameObject.name + " is tagged for pure data.");

                    // Place the pure data item into the list, converting legacy scene prefab into pure data item format.
                    MeshRenderer[] meshRendererItems = tagForPureData.gameObject.transform.GetComponentsInChildren<MeshRenderer>(true);

                    Vector3 meshRendererItemsPosition = Vector3.zero;
                    Vector3 meshRendererItemsScale = Vector3.one;
                    if ((meshRendererItems != null) && (meshRendererItems.Length > 0) && (meshRendererItems[0].gameObject != tagForPureData.gameObject))
                    {
                        meshRendererItemsPosition = meshRendererItems[0].transform.localPosition;
                        meshRendererItemsScale = meshRendererItems[0].transform.localScale;
                    }

                    PureDataSceneItem pureDataItem = new PureDataSceneItem();
                    pureDataItem.prefabType = tagForPureData.prefabType;

                    pureDataItem.position = tagForPureData.gameObject.transform.position + meshRendererItemsPosition;

                    pureDataItem.scale.x = tagForPureData.gameObject.transform.localScale.x * meshRendererItemsScale.x;
                    pureDataItem.scale.y = tagForPureData.gameObject.transform.localScale.y * meshRendererItemsScale.y;
                    pureDataItem.scale.z = tagForPureData.gameObject.transform.localScale.z * meshRendererItemsScale.z;

                    allPureDataSceneItems.Add(pureDataItem);


                    BoxCollider2D legacyBoxCollider2D = tagForPureData.gameObject.GetComponent<BoxCollider2D>();
                    // The enabled check keeps switched-off colliders out of the merged shape.
                    if ((legacyBoxCollider2D != null) && (!legacyBoxCollider2D.isTrigger) && (legacyBoxCollider2D.enabled))
                    {
                        GameObject destinationGameObject = new GameObject();
                        destinationGameObject.transform.SetParent(collidersGameObject.transform);

                        destinationGameObject.transform.position = tagForPureData.gameObject.transform.position;
                        destinationGameObject.transform.rotation = tagForPureData.gameObject.transform.rotation;
                        destinationGameObject.transform.localScale = tagForPureData.gameObject.transform.localScale;

                        BoxCollider2D destinationBoxCollider2D = destinationGameObject.AddComponent<BoxCollider2D>();

                        destinationBoxCollider2D.isTrigger = false;
                        destinationBoxCollider2D.usedByEffector = false;
                        destinationBoxCollider2D.usedByComposite = true;

                        destinationBoxCollider2D.offset = legacyBoxCollider2D.offset;
                        destinationBoxCollider2D.size = legacyBoxCollider2D.size;
                        destinationBoxCollider2D.edgeRadius = legacyBoxCollider2D.edgeRadius;
                        destinationBoxCollider2D.sharedMaterial = legacyBoxCollider2D.sharedMaterial;
                        destinationBoxCollider2D.autoTiling = legacyBoxCollider2D.autoTiling;

                        if (useDebugInfoInColliderNames)
                        {
                            destinationGameObject.name = "BoxCollider for " + tagForPureData.gameObject.name;
                        }
                        else
                        {
                            destinationGameObject.name = UnusedString;
                        }
                    }

                    PolygonCollider2D polygonCollider2D = tagForPureData.gameObject.GetComponent<PolygonCollider2D>();
                    if ((polygonCollider2D != null) && (!polygonCollider2D.isTrigger) && (polygonCollider2D.enabled))
                    {
                        GameObject destinationGameObject = new GameObject();
                        destinationGameObject.transform.SetParent(collidersGameObject.transform);

                        destinationGameObject.transform.position = tagForPureData.gameObject.transform.position;
                        destinationGameObject.transform.rotation = tagForPureData.gameObject.transform.rotation;
                        destinationGameObject.transform.localScale = tagForPureData.gameObject.transform.localScale;

                        PolygonCollider2D destinationPolygonCollider2D = destinationGameObject.AddComponent<PolygonCollider2D>();

                        destinationPolygonCollider2D.isTrigger = false;
                        destinationPolygonCollider2D.usedByEffector = false;
                        destinationPolygonCollider2D.usedByComposite = true;

                        destinationPolygonCollider2D.offset = polygonCollider2D.offset;
                        destinationPolygonCollider2D.sharedMaterial = polygonCollider2D.sharedMaterial;
                        destinationPolygonCollider2D.autoTiling = polygonCollider2D.autoTiling;
                        destinationPolygonCollider2D.pathCount = polygonCollider2D.pathCount;
                        destinationPolygonCollider2D.points = polygonCollider2D.points;
                        for (int i = 1; i < polygonCollider2D.pathCount; i++)
                        {
                            destinationPolygonCollider2D.SetPath(i, polygonCollider2D.GetPath(i));
                        }

                        if (useDebugInfoInColliderNames)
                        {
                            destinationGameObject.name = "PolyCollider for " + tagForPureData.gameObject.name;
                        }
                        else
                        {
                            destinationGameObject.name = UnusedString;
                        }
                    }

                    tagForPureData.gameObject.SetActive(false);

                    // All data needed from the original has been copied above, so destroying it is
                    // final: its renderers and legacy colliders leave the scene with it.
                    DestroyImmediate(tagForPureData.gameObject);
                }
            }

            Debug.Log("PureData items populated into allPureDataSceneItems List.");

            RegenerateColliderMesh();
        }


        /// <summary>
        /// Returns true when allowedPrefabTypes is null or empty, so an unset filter lets
        /// everything through. Otherwise it scans the list with PrefabType's equality. For example,
        /// with the list [A, B], A gives true and C gives false. The loop keeps running after a
        /// match, which does not change the result.
        /// </summary>
        bool PrefabTypeIsAllowed(PrefabType prefabType)
        {
            bool returnValue = false;
            if (allowedPrefabTypes == null)
            {
                returnValue = true;
            }
            else
            {
                if (allowedPrefabTypes.Count == 0)
                {
                    returnValue = true;
                }
                else
                {
                    foreach (PrefabType allowedPrefabType in allowedPrefabTypes)
                    {
                        if (allowedPrefabType == prefabType)
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Destroys every tagged object, active or inactive, without converting it; anything not
        /// already turned into an entry and collider copy by an add method is lost.
        /// </summary>
        [Button]
        void DeleteTaggedItemsFromScene()
        {
            // Find all game objects that have one or more associated TagForPureData components.
            TagForPureData[] tagForPureDataComponents = rootGameObject.transform.GetComponentsInChildren<TagForPureData>(true);
            foreach (TagForPureData tagForPureData in tagForPureDataComponents)
            {
                Debug.Log("gameObject.name=" + tagForPureData.gameObject.name + " is being removed from scene.");

                DestroyImmediate(tagForPureData.gameObject);
            }

            Debug.Log("Tagged items deleted from scene.");
        }



        /// <summary>
        /// Counts only tagged objects on active objects, because GetComponentsInChildren is called
        /// without includeInactive; objects deactivated by Level1 are therefore not listed.
        /// </summary>
        [Button]
        void ListAllTaggedItemsToLogfile()
        {
            int tagForPureDataCount = 0;

            // Find all game objects that have one or more associated TagForPureData components.
            TagForPureData[] tagForPureDataComponents = rootGameObject.transform.GetComponentsInChildren<TagForPureData>();
            foreach (TagForPureData tagForPureData in tagForPureDataComponents)
            {
                Debug.Log("tagForPureDataComponent.gameObject.name=" + CleanObjectName(tagForPureData.gameObject.name) + " is tagged for pure data.");
                tagForPureDataCount++;
            }

            Debug.Log("tagForPureDataCount=" + tagForPureDataCount);
        }


        /// <summary>
        /// Prints one count per collider type; each count skips components on inactive objects.
        /// </summary>
        [Button]
        void ListAllPhysicsItemsToLogfile()
        {
            ListAllPolygonCollider2DItemsToLogfile();
            ListAllBoxCollider2DItemsToLogfile();
            ListAllMeshColliderItemsToLogfile();
        }


        void ListAllPolygonCollider2DItemsToLogfile()
        {
            int itemCount = 0;

            PolygonCollider2D[] polygonCollider2DItems = rootGameObject.transform.GetComponentsInChildren<PolygonCollider2D>();
            foreach (PolygonCollider2D polygonCollider2D in polygonCollider2DItems)
            {
                itemCount++;
            }

            Debug.Log("polygonCollider2D Count: " + itemCount);
        }


        void ListAllBoxCollider2DItemsToLogfile()
        {
            int itemCount = 0;

            BoxCollider2D[] boxCollider2DItems = rootGameObject.transform.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxCollider2DItems)
            {
                itemCount++;
            }

            Debug.Log("boxCollider2D Count: " + itemCount);
        }


        void ListAllMeshColliderItemsToLogfile()
        {
            int itemCount = 0;

            MeshCollider[] meshColliderItems = rootGameObject.transform.GetComponentsInChildren<MeshCollider>();
            foreach (MeshCollider meshCollider in meshColliderItems)
            {
                itemCount++;
            }

            Debug.Log("meshCollider Count: " + itemCount);
        }


        /// <summary>
        /// Lists every Animator on an active object. When the Animator's object name contains
        /// Graphics, the parent's name is logged instead.
        /// </summary>
        [Button]
        void ListAllAnimatorItemsToLogfile()
        {
            int itemCount = 0;

            Animator[] animators = rootGameObject.transform.GetComponentsInChildren<Animator>();
            foreach (Animator animator in animators)
            {
                // Contains is case-sensitive, so an object named with lowercase "graphics" is
                // reported under its own name.
                if (animator.gameObject.name.Contains("Graphics"))
                {
                    Debug.Log("Item: " + CleanObjectName(animator.transform.parent.gameObject.name) + " (parent of Graphics) contains an Animator.");
                }
                else
                {
                    Debug.Log("Item: " + CleanObjectName(animator.gameObject.name) + " contains an Animator.");
                }
                itemCount++;
            }

            Debug.Log("Animator Count: " + itemCount);
        }


        [Button]
        void ListAllMeshGenSpriteLoadersToLogfile()
        {
            int itemCount = 0;

            Wish.MeshGenSpriteLoader[] meshGenSpriteLoaders = rootGameObject.transform.GetComponentsInChildren<Wish.MeshGenSpriteLoader>();
            foreach (Wish.MeshGenSpriteLoader meshGenSpriteLoader in meshGenSpriteLoaders)
            {
                // Always logs the parent's name, whatever the loader's own object is called.
                Debug.Log("Item: " + CleanObjectName(meshGenSpriteLoader.transform.parent.gameObject.name) + " (parent of Graphics) contains a MeshGenSpriteLoader.");
                itemCount++;
            }

            Debug.Log("MeshGenSpriteLoader Count: " + itemCount);
        }


        /// <summary>
        /// Reports box colliders whose world position lies inside a fixed inclusive window 10 units
        /// wide in both x and y; z is not checked.
        /// </summary>
        [Button]
        void ListAllItemsNearKnownBushTreeColliderIssueToLogfile()
        {
            int itemCount = 0;

            float minX = 243.9762f;
            float maxX = 253.9762f;

            float minY = 286.9713f;
            float maxY = 296.9713f;

            BoxCollider2D[] boxCollider2DItems = rootGameObject.transform.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxCollider2DItems)
            {
                Vector3 itemPosition = boxCollider2D.transform.position;

                bool possibleIssue = false;

                if ((itemPosition.x >= minX) && (itemPosition.x <= maxX) && (itemPosition.y >= minY) && (itemPosition.y <= maxY))
                {
                    possibleIssue = true;
                }

                if (possibleIssue)
                {
                    if (boxCollider2D.gameObject.name.Contains("Graphics"))
                    {
                        Debug.Log("Item: " + boxCollider2D.transform.parent.gameObject.name + " (parent of Graphics) is located near known issue with a tree used as a bush.  itemPosition=" + itemPosition.ToString());
                    }
                    else
                    {
                        Debug.Log("Item: " + boxCollider2D.gameObject.name + " is located near known issue with a tree used as a bush.  itemPosition=" + itemPosition.ToString());
                    }
                    itemCount++;
                }
            }

            Debug.Log("Possible Item Count: " + itemCount);
        }


        /// <summary>
        /// Flags box colliders whose world z is at least 0.5 away from zero: z = 0.5 or -0.7 is
        /// reported, z = 0.49 is not.
        /// </summary>
        [Button]
        void ListAllItemsWithStrangeZValuesToLogfile()
        {
            int itemCount = 0;

            BoxCollider2D[] boxCollider2DItems = rootGameObject.transform.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxCollider2DItems)
            {
                Vector3 itemPosition = boxCollider2D.transform.position;

                bool possibleIssue = false;

                if ((itemPosition.z >= 0.5f) || (itemPosition.z <= -0.5f))
                {
                    possibleIssue = true;
                }

                if (possibleIssue)
                {
                    if (boxCollider2D.gameObject.name.Contains("Graphics"))
                    {
                        Debug.Log("Item: " + boxCollider2D.transform.parent.gameObject.name + " (parent of Graphics) has strange Z value.  itemPosition=" + itemPosition.ToString());
                    }
                    else
                    {
                        Debug.Log("Item: " + boxCollider2D.gameObject.name + " has strange Z value.  itemPosition=" + itemPosition.ToString());
                    }
                    itemCount++;
                }
            }

            Debug.Log("Possible Item Count: " + itemCount);
        }


        /// <summary>
        /// Counts disabled BoxCollider2D components on active objects that have no enabled
        /// PolygonCollider2D on the same object; a disabled box beside an enabled polygon is not
        /// reported.
        /// </summary>
        [Button]
        void ListAllDisabledCollidersToLogfile()
        {
            int disabledColliderCount = 0;

            BoxCollider2D[] boxCollider2DItems = rootGameObject.transform.GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D boxCollider2D in boxCollider2DItems)
            {
                if (!boxCollider2D.enabled)
                {
                    bool backupPolyColliderIsEnabled = false;

                    // Only the same object is checked, so a polygon collider on a child or parent
                    // does not count as a backup.
                    PolygonCollider2D polygonCollider2D = boxCollider2D.transform.GetComponent<PolygonCollider2D>();
                    if (polygonCollider2D != null)
                    {
                        if (polygonCollider2D.enabled)
                        {
                            backupPolyColliderIsEnabled = true;
                        }
                    }

                    if (!backupPolyColliderIsEnabled)
                    {
                        if (boxCollider2D.gameObject.name.Contains("Graphics"))
                        {
                            Debug.Log("Item: " + boxCollider2D.transform.parent.gameObject.name + " (parent of Graphics) contains a disabled BoxCollider2D.");
                        }
                        else
                        {
                            Debug.Log("Item: " + boxCollider2D.gameObject.name + " contains a disabled BoxCollider2D.");
                        }
                        disabledColliderCount++;
                    }
                }
            }

            Debug.Log("Disabled Collider Count: " + disabledColliderCount);
        }


        /// <summary>
        /// Reports MeshGenerator components on active objects that have flip or reverse set, naming
        /// the parent when the object's name contains Graphics.
        /// </summary>
        [Button]
        void ListAllNonStandardMeshGeneratorsToLogfile()
        {
            int itemCount = 0;

            Wish.MeshGenerator[] meshGenerators = rootGameObject.transform.GetComponentsInChildren<Wish.MeshGenerator>();
            foreach (Wish.MeshGenerator meshGenerator in meshGenerators)
            {
                if ((meshGenerator.flip) || (meshGenerator.reverse))
                {
                    if (meshGenerator.gameObject.name.Contains("Graphics"))
                    {
                        Debug.Log("Item: " + meshGenerator.transform.parent.gameObject.name + " (parent of Graphics) contains a MeshGenerator with flip or reverse.");
                    }
                    else
                    {
                        Debug.Log("Item: " + meshGenerator.gameObject.name + " contains a MeshGenerator with flip or reverse.");
                    }
                    itemCount++;
                }
            }

            Debug.Log("Non-Standard MeshGenerator Count: " + itemCount);
        }


        /// <summary>
        /// Counts stored entries whose prefab type belongs to the EnvironmentProps section. It
        /// reads allPureDataSceneItems rather than the scene, so it reflects the last conversion,
        /// not the current hierarchy.
        /// </summary>
        [Button]
        void ListAllEnvironmentPropsPrefabTypesToLogfile()
        {
            Init();

            int environmentPropsCount = 0;

            if (allPureDataSceneItems != null)
            {
                Debug.Log("allPureDataSceneItems.Count=" + allPureDataSceneItems.Count);

                foreach (PureDataSceneItem pureDataSceneItem in allPureDataSceneItems)
                {
                    if (pureDataSceneItem.prefabType.prefabSectionInScene == PrefabType.prefabSection.EnvironmentProps)
                    {
                        Debug.Log("PureDataSceneItem=" + pureDataSceneItem.prefabType.prefabName);
                        environmentPropsCount++;
                    }
                }
            }

            Debug.Log("environmentPropsCount=" + environmentPropsCount);
        }


        /// <summary>
        /// Same scan as the EnvironmentProps report, but for entries whose prefab type is in the
        /// Unknown section.
        /// </summary>
        [Button]
        void ListAllUnknownPrefabTypesToLogfile()
        {
            Init();

            int unknownPropsCount = 0;

            if (allPureDataSceneItems != null)
            {
                Debug.Log("allPureDataSceneItems.Count=" + allPureDataSceneItems.Count);

                foreach (PureDataSceneItem pureDataSceneItem in allPureDataSceneItems)
                {
                    if (pureDataSceneItem.prefabType.prefabSectionInScene == PrefabType.prefabSection.Unknown)
                    {
                        Debug.Log("PureDataSceneItem=" + pureDataSceneItem.prefabType.prefabName);
                        unknownPropsCount++;
                    }
                }
            }

            Debug.Log("unknownPropsCount=" + unknownPropsCount);
        }


        /// <summary>
        /// Logs each stored entry's prefab name and position after the total count; when the list
        /// is null nothing is logged.
        /// </summary>
        [Button]
        void ListAllPureDataItemsToLogfile()
        {
            Init();

            if (allPureDataSceneItems != null)
            {
                Debug.Log("allPureDataSceneItems.Count=" + allPureDataSceneItems.Count);

                foreach (PureDataSceneItem pureDataSceneItem in allPureDataSceneItems)
                {
                    Debug.Log("PureDataSceneItem=" + pureDataSceneItem.prefabType.prefabName + " position=" + pureDataSceneItem.position);
                }
            }
        }


        /// <summary>
        /// Trims the name, cuts it at the first opening parenthesis and trims again, so "Tree (3) "
        /// becomes "Tree" and "Rock" stays "Rock".
        /// </summary>
        string CleanObjectName(string name)
        {
            string returnValue = name.Trim();
            int idx = returnValue.IndexOf("(", System.StringComparison.OrdinalIgnoreCase);
            if (idx >= 0)
            {
                returnValue = returnValue.Substring(0, idx);
            }
            returnValue = returnValue.Trim();
            return returnValue;
        }


    }
}
