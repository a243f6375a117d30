/*
 * Tests for a GPU instancing renderer and a pure-data scene loader, both running on the SceneTest
 * base. The first group registers items per PrefabType on a GPUInstancingManagerSceneLevel and
 * steps the engine. It then checks the recorded draw calls, the matrix and plant buffers, the
 * plant slot offsets and the release of those buffers. The second group builds a Level root and an
 * Optimization root and presses the loader's inspector buttons in a fixed order: find the collider
 * object, clear the existing items, then convert. It checks the converted items, the copied
 * colliders and the exact log lines collected in logs.
 */
using System.Collections.Generic;
using System.Linq;
using SunHaven.Rendering;
using UnityEditor;
using UnityEngine;
using Wish;
using Xunit;

namespace Tests
{
    public class RenderingTests : SceneTest
    {
        /// <summary>
        /// Each type gets a mesh of six indices and a shader looked up by the type's own name, so a
        /// draw call's shader name tells which type it drew. The plant flag sets
        /// setPlayerPositionMaterial, which decides whether the type takes slots in the shared
        /// plant buffer.
        /// </summary>
        static PrefabType Type(string name, bool plant, PrefabType.prefabSection section = PrefabType.prefabSection.Unknown)
        {
            PrefabType type = ScriptableObject.CreateInstance<PrefabType>();
            type.name = name;
            type.prefabName = name;
            type.prefabSectionInScene = section;
            type.mesh = new Mesh { triangles = new int[6] };
            type.material = new Material(Shader.Find(name));
            type.setPlayerPositionMaterial = plant;
            return type;
        }

        /// <summary>
        /// The manager is added while the scene root is still inactive and is started only when the
        /// root is activated here.
        /// </summary>
        GPUInstancingManagerSceneLevel Manager()
        {
            GPUInstancingManagerSceneLevel manager = Add<GPUInstancingManagerSceneLevel>("GPUInstancing");
            scene.SetActive(true);
            return manager;
        }

        [Fact]
        public void EachTypeIsDrawnOnceAFrameAtItsItemsWithThePlayerInTheFirstSlots()
        {
            GPUInstancingManagerSceneLevel manager = Manager();
            PrefabType grass = Type("Grass", true), tree = Type("Tree", false);
            manager.AddItem(grass, new Vector3(1, 2, 0), Vector3.one);
            manager.AddItem(tree, new Vector3(5, 6, 7), new Vector3(2, 3, 1));
            manager.AddItem(grass, new Vector3(3, 4, 0), Vector3.one);
            // Two steps of 0.5 s with a player move between them, so the second frame sees the
            // player's movement.
            Engine.Step(0.5f);
            player.transform.position = new Vector3(1, 2, 0);
            Engine.Step(0.5f);

            // Draw calls come in the order types were first registered, one per type, with the
            // type's item count as instance count; Grass has two items despite being added around
            // Tree.
            Assert.Equal(new[] { ("Grass", 2), ("Tree", 1) }, Graphics.drawCalls.Select(d => (d.material.shader.name, d.instanceCount)));
            SceneLevelInstancer.InstancedItem[] instances = new SceneLevelInstancer.InstancedItem[1];
            // The tree's single item is read back from its material's matrix buffer.
            tree.material.GetBuffer("_InstancedItemProperties").GetData(instances);
            Matrix4x4 matrix = instances[0].matrix;
            // Position sits in the translation column and the item's scale on the diagonal, so
            // scale (2, 3, 1) shows as m00 = 2 and m11 = 3.
            Assert.Equal((new Vector3(5, 6, 7), 2f, 3f), (matrix.GetPosition(), matrix.m00, matrix.m11));

            // Binding 1 of the random-write targets is the plant buffer shared by every plant
            // material.
            ComputeBuffer plants = Graphics.randomWriteTargets[1];
            Assert.Same(plants, grass.material.GetBuffer("_PlantProperties"));
            // Tree is not a plant type, so its material gets no plant buffer.
            Assert.Null(tree.material.GetBuffer("_PlantProperties"));
            // The first plant type's IDs start at 3, after the leading slots the manager keeps for
            // itself.
            Assert.Equal(3, grass.material.GetFloat("_startPlantID"));
            GPUInstancingManagerSceneLevel.PlantOptionalProperties[] slots = new GPUInstancingManagerSceneLevel.PlantOptionalProperties[2];
            // The player starts at the origin, so moving to (1, 2) in 0.5 s gives (2, 4) in slot
            // 1.
            plants.GetData(slots);
            // Slot 0 holds where the player is, slot 1 how fast it moved over the last 0.5 s.
            Assert.Equal((1f, 2f, 2f, 4f), (slots[0].swayMode, slots[0].swayUntil, slots[1].swayMode, slots[1].swayUntil));

            manager.ListUsageToDebugLog();
            // TakeLast(3) skips anything logged earlier; the listing gives the type count and then
            // one line per type in registration order.
            Assert.Equal(new[] { "itemTypes.Count=2", "itemType.items.Count=2 for Grass", "itemType.items.Count=1 for Tree" }, logs.TakeLast(3));
        }

        [Fact]
        public void PlantTypesTakeSlotsInRegistrationOrderAndTheBufferGrowsPastItsSize()
        {
            GPUInstancingManagerSceneLevel manager = Manager();
            PrefabType grass = Type("Grass", true), rock = Type("Rock", false), flowers = Type("Flowers", true);
            for (int i = 0; i < 600; i++)
            {
                manager.AddItem(grass, Vector3.zero, Vector3.one);
            }
            manager.AddItem(rock, Vector3.zero, Vector3.one);
            for (int i = 0; i < 397; i++)
            {
                manager.AddItem(flowers, Vector3.zero, Vector3.one);
            }
            Engine.Step(0.1f);
            ComputeBuffer first = Graphics.randomWriteTargets[1];
            // Grass starts at 3 and Flowers at 3 + 600 = 603, since Rock takes no plant slots. The
            // 3 + 600 + 397 = 1000 slots fill the first buffer exactly.
            Assert.Equal((3f, 603f, 1000), (grass.material.GetFloat("_startPlantID"), flowers.material.GetFloat("_startPlantID"), first.count));

            // One more flower needs 1001 slots, one past the buffer's size.
            manager.AddItem(flowers, Vector3.zero, Vector3.one);
            Engine.Step(0.1f);
            ComputeBuffer grown = Graphics.randomWriteTargets[1];
            // The old buffer is released rather than reused once a larger one is made.
            Assert.True(first.released);
            // 998 plants from ID 3 would end past slot 999.
            Assert.Equal(1018, grown.count);
            Assert.Same(grown, grass.material.GetBuffer("_PlantProperties"));
            // Both plant materials are rebound to the grown buffer, so neither keeps a reference
            // to the released one.
            Assert.Same(grown, flowers.material.GetBuffer("_PlantProperties"));
            // Rock is still drawn between the plant types, keeping registration order.
            Assert.Equal(new[] { 600, 1, 398 }, Graphics.drawCalls.Select(d => d.instanceCount));
        }

        [Fact]
        public void UnchangedTypesAreRedrawnUntilDestroyReleasesTheBuffers()
        {
            GPUInstancingManagerSceneLevel manager = Manager();
            PrefabType grass = Type("Grass", true), tree = Type("Tree", false);
            manager.AddItem(grass, Vector3.zero, Vector3.one);
            manager.AddItem(tree, Vector3.zero, Vector3.one);
            Engine.Step(0.1f);
            // A second step with nothing changed must still issue both draws.
            Engine.Step(0.1f);
            Assert.Equal(new[] { 1, 1 }, Graphics.drawCalls.Select(d => d.instanceCount));
            // Adding an item to one type changes only that type's instance count.
            manager.AddItem(tree, Vector3.one, Vector3.one);
            Engine.Step(0.1f);
            Assert.Equal(new[] { 1, 2 }, Graphics.drawCalls.Select(d => d.instanceCount));
            // With rendering disabled no draws are issued, yet the buffers stay allocated and are
            // read below.
            manager.renderingEnabled = false;
            Engine.Step(0.1f);
            Assert.Empty(Graphics.drawCalls);

            ComputeBuffer plants = Graphics.randomWriteTargets[1];
            ComputeBuffer matrices = tree.material.GetBuffer("_InstancedItemProperties");
            // Destroying the manager releases both buffers, unbinds the random-write targets and
            // resets the plant start ID to 0.
            Object.DestroyImmediate(manager.gameObject);
            Assert.True(plants.released && matrices.released);
            Assert.Empty(Graphics.randomWriteTargets);
            Assert.Equal(0, grass.material.GetFloat("_startPlantID"));
        }

        [Fact]
        public void AnInstancerDrawsTheIndicesOfItsOwnSubmesh()
        {
            Mesh mesh = new Mesh();
            // Submesh 0 holds 6 indices and submesh 1 holds 3.
            mesh.SetTriangles(new int[6], 0);
            mesh.SetTriangles(new int[3], 1);
            Material material = new Material(Shader.Find("Rock"));
            // The instancer is built and driven directly, without a manager, through BeginFrame,
            // DrawItem and EndFrame in that order.
            SceneLevelInstancer instancer = new SceneLevelInstancer(mesh, material, 1, 0, UnityEngine.Rendering.ShadowCastingMode.On, true);
            instancer.BeginFrame(1, true);
            instancer.DrawItem(new Vector3(5, 6, 0), Vector3.one);
            instancer.EndFrame(true);
            // The draw covers only submesh 1: its 3 indices begin after submesh 0's 6, giving
            // indexCount 3 at startIndex 6.
            Assert.Equal((3, 6), (Graphics.drawCalls[0].indexCount, Graphics.drawCalls[0].startIndex));
        }

        [Fact]
        public void LoaderHandsItsItemsToTheRendererAndLogsAMissingMesh()
        {
            // The manager must exist before the scene starts, so the loader's items have a
            // renderer to go to.
            Add<GPUInstancingManagerSceneLevel>("GPUInstancing");
            PrefabType grass = Type("Grass", true), bare = Type("Bare", false);
            // A type with no mesh is reported by name in the log.
            bare.mesh = null;
            PureDataSceneLoader loader = Add<PureDataSceneLoader>("Loader");
            loader.allPureDataSceneItems = new List<PureDataSceneItem>
            {
                new PureDataSceneItem { prefabType = grass },
                new PureDataSceneItem { prefabType = bare },
                new PureDataSceneItem { prefabType = grass, position = Vector3.one },
            };
            scene.SetActive(true);
            Engine.Step(0.1f);
            Assert.Contains("Missing Mesh for PureData PrefabType=Bare", logs);
            // Both grass items share one draw of 2 instances.
            Assert.Equal(new[] { 2, 1 }, Graphics.drawCalls.Select(d => d.instanceCount));
        }

        /// <summary>
        /// Set by Loader and read by Tagged and Composite, so Loader must run first in each test
        /// that uses them.
        /// </summary>
        GameObject level, optimization;

        /// <summary>
        /// Builds a Level root for tagged objects and an Optimization root, optionally with a
        /// Colliders child holding a CompositeCollider2D. Both roots are injected into the loader's
        /// fields. It seeds one default item so that clearing the item list can be observed.
        /// </summary>
        PureDataSceneLoader Loader(bool composite = true)
        {
            level = Make("Level");
            optimization = Make("Optimization");
            if (composite)
            {
                Make("Colliders", optimization.transform).AddComponent<CompositeCollider2D>();
            }
            PureDataSceneLoader loader = Add<PureDataSceneLoader>("Loader", ("rootGameObject", level), ("optimizationGameObject", optimization));
            loader.allPureDataSceneItems = new List<PureDataSceneItem> { new PureDataSceneItem() };
            return loader;
        }

        GameObject Tagged(string name, PrefabType type, Vector3 position, Transform parent = null)
        {
            // Tagged objects go under the Level root unless another parent is given.
            GameObject tagged = Make(name, parent ?? level.transform);
            tagged.transform.position = position;
            tagged.AddComponent<TagForPureData>().prefabType = type;
            return tagged;
        }

        /// <summary>
        /// Looked up on each use because the clear step replaces the collider object with a new
        /// one.
        /// </summary>
        CompositeCollider2D Composite => optimization.GetComponentInChildren<CompositeCollider2D>();

        [Fact]
        public void Level1ConvertsEveryTaggedObjectAndCopiesItsSolidColliders()
        {
            PureDataSceneLoader loader = Loader();
            PrefabType tree = Type("Tree", false), rock = Type("Rock", false);
            GameObject oak = Tagged("Oak", tree, new Vector3(10, 5, 0));
            // Oak's scale is 2, and its child renderer below adds local offset (0, 0.5) and scale
            // 0.5.
            oak.transform.localScale = new Vector3(2, 2, 1);
            oak.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
            GameObject mesh = Make("Mesh", oak.transform);
            mesh.AddComponent<MeshRenderer>();
            mesh.transform.localPosition = new Vector3(0, 0.5f, 0);
            mesh.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            GameObject stone = Tagged("Stone", rock, new Vector3(1, 1, 0));
            PolygonCollider2D outline = stone.AddComponent<PolygonCollider2D>();
            outline.pathCount = 2;
            outline.points = new[] { Vector2.zero, Vector2.one, Vector2.right };
            outline.SetPath(1, new[] { Vector2.right, Vector2.one });
            // Stone is inactive and is still converted at this level.
            stone.SetActive(false);
            GameObject bush = Tagged("Bush", tree, new Vector3(2, 2, 0));
            bush.transform.localScale = new Vector3(2, 2, 1);
            bush.AddComponent<BoxCollider2D>().isTrigger = true;
            // A renderer on the tagged object itself adds no offset or factor of its own.
            bush.AddComponent<MeshRenderer>();
            scene.SetActive(true);

            // The button returns true when a composite collider was found under the Optimization
            // root.
            Assert.Equal(true, Inspector.Press(loader, "FindColliderGameObject"));
            // Kept so the test can check that clearing destroyed it.
            CompositeCollider2D old = Composite;
            Inspector.Press(loader, "ClearExistingPureDataItems");
            Inspector.Press(loader, "AddTaggedItemsToPureDataLevel1");

            // The old collider object is gone after the clear, which logs the reset.
            Assert.False(old);
            Assert.Contains("Resetting PureData Colliders.", logs);
            // The renderer's local offset is added unscaled and its scale multiplied in: Oak at
            // (10, 5) plus (0, 0.5) gives (10, 5.5, 0), and scale 2 × 0.5 gives one. Stone has no
            // renderer and keeps its own values, and Bush keeps (2, 2, 1).
            Assert.Equal(new[] { ("Tree", new Vector3(10, 5.5f, 0), Vector3.one), ("Rock", new Vector3(1, 1, 0), Vector3.one), ("Tree", new Vector3(2, 2, 0), new Vector3(2, 2, 1)) },
                loader.allPureDataSceneItems.Select(i => (i.prefabType.name, i.position, i.scale)));
            // The copied colliders hang under a static body and merge into two composite paths.
            Assert.Equal((RigidbodyType2D.Static, 2), (Composite.GetComponent<Rigidbody2D>().bodyType, Composite.pathCount));
            BoxCollider2D box = Composite.GetComponentInChildren<BoxCollider2D>();
            // The copied box takes the tagged object's world position and scale, keeps its size
            // and feeds the composite.
            Assert.Equal((new Vector3(10, 5, 0), new Vector3(2, 2, 1), new Vector2(3, 1), true), (box.transform.position, box.transform.localScale, box.size, box.usedByComposite));
            PolygonCollider2D copy = Composite.GetComponentInChildren<PolygonCollider2D>();
            // Both polygon paths are copied: three points in the first and two in the second.
            Assert.Equal((3, 2), (copy.points.Length, copy.GetPath(1).Length));
            Assert.False(oak.activeSelf);
            // Level 1 only deactivates converted objects; they are not destroyed.
            Assert.True(oak && stone);
        }

        [Fact]
        public void Level2ConvertsAllowedTypesWithEnabledCollidersAndDestroysThem()
        {
            PureDataSceneLoader loader = Loader();
            PrefabType tree = Type("Tree", false), rock = Type("Rock", false);
            // Only Tree may be converted at level 2, so Stone is left alone.
            loader.allowedPrefabTypes = new List<PrefabType> { tree };
            GameObject oak = Tagged("Oak", tree, new Vector3(10, 5, 0));
            oak.AddComponent<BoxCollider2D>();
            GameObject pine = Tagged("Pine", tree, new Vector3(4, 4, 0));
            // Pine's disabled collider is not copied, yet Pine itself is still converted.
            pine.AddComponent<BoxCollider2D>().enabled = false;
            GameObject stone = Tagged("Stone", rock, new Vector3(1, 1, 0));
            stone.AddComponent<BoxCollider2D>();
            scene.SetActive(true);

            Inspector.Press(loader, "FindColliderGameObject");
            Inspector.Press(loader, "ClearExistingPureDataItems");
            Inspector.Press(loader, "AddTaggedItemsToPureDataLevel2");

            Assert.Equal(new[] { new Vector3(10, 5, 0), new Vector3(4, 4, 0) }, loader.allPureDataSceneItems.Select(i => i.position));
            // Only Oak's enabled box reaches the composite, giving one path.
            Assert.Equal(1, Composite.pathCount);
            // Converted objects are destroyed at this level.
            Assert.False(oak || pine);
            Assert.True(stone && stone.activeSelf);
        }

        [Fact]
        public void WithoutACompositeColliderNoCollidersSectionIsMade()
        {
            PureDataSceneLoader loader = Loader(false);
            scene.SetActive(true);
            // With no composite collider the button returns false.
            Assert.Equal(false, Inspector.Press(loader, "FindColliderGameObject"));
            Inspector.Press(loader, "ClearExistingPureDataItems");
            Assert.Empty(loader.allPureDataSceneItems);
            // Clearing still empties the item list but builds nothing under the Optimization root.
            Assert.Equal(0, optimization.transform.childCount);
        }

        [Fact]
        public void UpkeepFindsSubsectionsByEitherCaseAndEnablesOrDeletesTaggedObjects()
        {
            PureDataSceneLoader loader = Loader();
            foreach (string name in new[] { "Trees", "Grassprops", "Environmentprops" })
            {
                Make(name, level.transform);
            }
            PrefabType tree = Type("Tree", false);
            // Oak sits in a subsection and Pine directly under the Level root; both start
            // inactive.
            GameObject oak = Tagged("Oak", tree, Vector3.zero, level.transform.Find("Trees"));
            GameObject pine = Tagged("Pine", tree, Vector3.zero);
            oak.SetActive(false);
            pine.SetActive(false);
            scene.SetActive(true);

            Inspector.Press(loader, "FindSceneSubsections");
            // The subsections that do exist under the Level root are matched, so only Cliffs and
            // Decals are reported missing.
            Assert.Equal(new[] { "Subsection Cliffs not found in scene prefab.", "Subsection Decals not found in scene prefab." }, logs);

            Inspector.Press(loader, "EnableDisabledTaggedGameObjects");
            // Enabling reaches tagged objects at any depth under the Level root.
            Assert.True(oak.activeSelf && pine.activeSelf);
            pine.SetActive(false);
            // Pine is made inactive again to show that deleting also removes inactive tagged
            // objects.
            Inspector.Press(loader, "DeleteTaggedItemsFromScene");
            Assert.False(oak || pine);
            Assert.Equal("Tagged items deleted from scene.", logs.Last());
        }

        [Fact]
        public void ColliderLogsCountWhatTheyFlag()
        {
            PureDataSceneLoader loader = Loader();
            // Bush (2) is placed at (250, 290), where the collider check flags it.
            Make("Bush (2)", level.transform).AddComponent<BoxCollider2D>().transform.position = new Vector3(250, 290, 0);
            // A Z of -0.7 is reported as a strange Z value.
            Make("Rock", level.transform).AddComponent<BoxCollider2D>().transform.position = new Vector3(0, 0, -0.7f);
            Make("Fence", level.transform).AddComponent<BoxCollider2D>().enabled = false;
            GameObject wall = Make("Wall", level.transform);
            wall.AddComponent<BoxCollider2D>().enabled = false;
            // Wall pairs a disabled box with a polygon collider and is not listed among disabled
            // colliders, while Fence is.
            wall.AddComponent<PolygonCollider2D>();
            Make("Statue", level.transform).AddComponent<MeshCollider>();
            scene.SetActive(true);

            foreach (string button in new[] { "ListAllPhysicsItemsToLogfile", "ListAllItemsNearKnownBushTreeColliderIssueToLogfile", "ListAllItemsWithStrangeZValuesToLogfile", "ListAllDisabledCollidersToLogfile" })
            {
                Inspector.Press(loader, button);
            }
            // The box count of 4 includes the disabled boxes, and each check ends with its own
            // count line.
            Assert.Equal(new[]
            {
                "polygonCollider2D Count: 1", "boxCollider2D Count: 4", "meshCollider Count: 1",
                "Item: Bush (2) is located near known issue with a tree used as a bush.  itemPosition=(250.00, 290.00, 0.00)", "Possible Item Count: 1",
                "Item: Rock has strange Z value.  itemPosition=(0.00, 0.00, -0.70)", "Possible Item Count: 1",
                "Item: Fence contains a disabled BoxCollider2D.", "Disabled Collider Count: 1",
            }, logs);
        }

        [Fact]
        public void ItemLogsNameTheSceneItemsTheyCount()
        {
            PureDataSceneLoader loader = Loader();
            loader.allPureDataSceneItems = new List<PureDataSceneItem>
            {
                new PureDataSceneItem { prefabType = Type("Lantern", false, PrefabType.prefabSection.EnvironmentProps), position = Vector3.one },
                new PureDataSceneItem { prefabType = Type("Stump", false) },
            };
            // The trailing " (1) " is dropped from the name in the tagged listing, which logs
            // plain Oak.
            Tagged("Oak (1) ", Type("Tree", false), Vector3.zero);
            // A component on a child named Graphics is reported against its parent's name.
            Make("Graphics", Make("Cat", level.transform).transform).AddComponent<Animator>();
            Make("Fox", level.transform).AddComponent<Animator>();
            GameObject lamp = Make("Graphics", Make("Lamp (3)", level.transform).transform);
            lamp.AddComponent<MeshGenSpriteLoader>();
            // Only a MeshGenerator with flip or reverse set is counted, so Post's is skipped.
            lamp.AddComponent<MeshGenerator>().flip = true;
            Make("Post", level.transform).AddComponent<MeshGenerator>();
            scene.SetActive(true);

            foreach (string button in new[] { "ListAllTaggedItemsToLogfile", "ListAllAnimatorItemsToLogfile", "ListAllMeshGenSpriteLoadersToLogfile", "ListAllNonStandardMeshGeneratorsToLogfile", "ListAllEnvironmentPropsPrefabTypesToLogfile", "ListAllUnknownPrefabTypesToLogfile", "ListAllPureDataItemsToLogfile" })
            {
                Inspector.Press(loader, button);
            }
            // Each prefab-type listing first logs the item total. Lantern's EnvironmentProps
            // section and Stump's default Unknown section each give a count of one, and the full
            // listing prints every position.
            Assert.Equal(new[]
            {
                "tagForPureDataComponent.gameObject.name=Oak is tagged for pure data.", "tagForPureDataCount=1",
                "Item: Cat (parent of Graphics) contains an Animator.", "Item: Fox contains an Animator.", "Animator Count: 2",
                "Item: Lamp (parent of Graphics) contains a MeshGenSpriteLoader.", "MeshGenSpriteLoader Count: 1",
                "Item: Lamp (3) (parent of Graphics) contains a MeshGenerator with flip or reverse.", "Non-Standard MeshGenerator Count: 1",
                "allPureDataSceneItems.Count=2", "PureDataSceneItem=Lantern", "environmentPropsCount=1",
                "allPureDataSceneItems.Count=2", "PureDataSceneItem=Stump", "unknownPropsCount=1",
                "allPureDataSceneItems.Count=2", "PureDataSceneItem=Lantern position=(1.00, 1.00, 1.00)", "PureDataSceneItem=Stump position=(0.00, 0.00, 0.00)",
            }, logs);
        }
    }
}
