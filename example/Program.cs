// The host's part: builds one scene in code, loads it through the scene portal, steps frames,
// presses interact and the inspector buttons, and prints one line a job of what came back.
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectR;
using SunHaven.DataSystems;
using SunHaven.Rendering;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;
using Wish;

Engine.Reset();
string lastLog = "";
// Only the latest message is kept, so R5 shows whatever was logged last before it, not every
// message the earlier presses logged.
Application.logMessageReceived += (message, stack, type) => lastLog = message;

// The scene stays inactive while its fields are filled, so that Awake sees them, as on a load.
GameObject scene = new GameObject("Scene");
scene.SetActive(false);

// Objects go under the inactive scene root unless a parent is given, so they all wake together
// when the scene is activated.
GameObject Make(string name, Transform parent = null)
{
    GameObject gameObject = new GameObject(name);
    gameObject.transform.SetParent(parent ?? scene.transform);
    return gameObject;
}

// Each component gets its own GameObject, and its fields are filled by name before the scene
// wakes.
T Add<T>(string name, params (string field, object value)[] fields) where T : Component
{
    T component = Make(name).AddComponent<T>();
    foreach ((string field, object value) in fields)
    {
        Inspector.Set(component, field, value);
    }
    return component;
}

// Puts a second component on the owner's own GameObject for scripts that look up a sibling. For
// example, AI.Awake finds its Animator with GetComponentInChildren, so Topee's Animator must sit
// on Topee.
T With<T>(Component owner) where T : Component => owner.gameObject.AddComponent<T>();

// NPCAI.Interact shows this list as the node's text, so the first line given is what the N lines
// print.
DialogueDataType Lines(params string[] lines)
{
    DialogueDataType cycle = ScriptableObject.CreateInstance<DialogueDataType>();
    cycle.dialogueText = lines.ToList();
    return cycle;
}

PrefabType Type(string name, bool plant)
{
    PrefabType type = ScriptableObject.CreateInstance<PrefabType>();
    type.prefabName = name;
    // Six triangle indices make a mesh of two triangles.
    type.mesh = new Mesh { triangles = new int[6] };
    type.material = new Material(Shader.Find("PureData/" + name));
    type.setPlayerPositionMaterial = plant;
    return type;
}

// Systems and the player.
GameSave save = Add<GameSave>("GameSave");
DialogueController dialogue = Add<DialogueController>("DialogueController");
ScenePortalManager portals = Add<ScenePortalManager>("ScenePortalManager");
Player player = Add<Player>("Player");
// Player.Awake looks this child up by the name "Graphics", and E5 prints its position.
Make("Graphics", player.transform).transform.localPosition = new Vector3(0, 0.5f, 0);

// The instanced renderer, its pure-data items, and a legacy level to convert.
PrefabType grass = Type("Grass", true), tree = Type("Tree", false);
Add<GPUInstancingManagerSceneLevel>("GPUInstancing");
GameObject level = Make("Level");
GameObject trees = Make("Trees", level.transform);
Make("Cliffs", level.transform);
Make("Decals", level.transform);
Make("Grassprops", level.transform);
Make("EnvironmentProps", level.transform);
// The legacy oak carries a tag naming the tree type, a collider and a mesh child, which gives the
// conversion in R3 something to fold.
GameObject oldTree = Make("Oak (1)", trees.transform);
oldTree.transform.position = new Vector3(10, 5, 0);
With<TagForPureData>(oldTree.transform).prefabType = tree;
With<BoxCollider2D>(oldTree.transform);
Make("Mesh", oldTree.transform).AddComponent<MeshRenderer>().transform.localPosition = new Vector3(0, 0.5f, 0);
GameObject optimization = Make("Optimization");
Make("Colliders", optimization.transform).AddComponent<CompositeCollider2D>();
PureDataSceneLoader loader = Add<PureDataSceneLoader>("PureDataSceneLoader", ("rootGameObject", level), ("optimizationGameObject", optimization));
// The list holds two grass items and one tree item at scale 2, and R2 counts what it holds after
// the load.
loader.allPureDataSceneItems = new List<PureDataSceneItem>
{
    new PureDataSceneItem { prefabType = grass, position = new Vector3(1, 1, 0) },
    new PureDataSceneItem { prefabType = grass, position = new Vector3(2, 1, 0) },
    new PureDataSceneItem { prefabType = tree, position = new Vector3(5, 5, 0), scale = new Vector3(2, 2, 1) },
};

// Characters and interactions.
Animator brokenCart = Add<Animator>("BrokenCart"), fixedCart = Add<Animator>("FixedCart");
// The fare is 50, and N8 sets the coins to 120 before the ride.
SunHavenTaxi taxi = Add<SunHavenTaxi>("Taxi", ("taxiFare", 50), ("brokenAnim", brokenCart), ("fixedAnim", fixedCart),
    ("brokenCutscene1", Add<CliveBrokenTaxi1Cutscene>("Cutscene1")), ("brokenCutscene2", Add<CliveBrokenTaxi2Cutscene>("Cutscene2")),
    ("brokenCutscene3", Add<CliveBrokenTaxi3Cutscene>("Cutscene3")));
LostTaxiWheelController wheel = Add<LostTaxiWheelController>("LostTaxiWheel");
LockjawController lockjaw = Add<LockjawController>("Lockjaw", ("inspectionText", "A big crab."));
Amanda amanda = Add<Amanda>("Amanda", ("_currentCycle", Lines("Welcome to the shop!")));
With<Animator>(amanda);
Lynn lynn = Add<Lynn>("Lynn", ("_currentCycle", Lines("Lovely day.")));
NPCAI charonNpc = Add<NPCAI>("Charon", ("_currentCycle", Lines("...")));
// Charon holds two alternate cycles for the talking NPC, and N3 prints which cycle that NPC shows
// after the load into Leftoffarm.
Charon charon = Add<Charon>("CharonSwitch", ("charon", charonNpc), ("newNormal", Lines("Back again?")), ("newHeatViper", Lines("The viper burns.")));
Donovan donovan = Add<Donovan>("Donovan");
Animator linda = Add<Animator>("LindaGraphics");
LindaInspect lindaInspect = Add<LindaInspect>("Linda", ("anim", linda), ("inspectionText", "Linda is asleep."));

// Effects.
AnimationClip land = new AnimationClip { length = 1f };
GameObject birdObject = Make("Bird");
birdObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Bird"));
birdObject.AddComponent<Animator>();
Inspector.Set(birdObject.AddComponent<Bird>(), "_landAnimation", land);
Image flare = Add<Image>("Flare");
Add<FlickerLensFlare>("LensFlare").LensFlares = new[] { flare };
HeatWaveEffect heatWave = Add<HeatWaveEffect>("HeatWave");
WishJar jar = Add<WishJar>("WishJar");
WaterRipples ripples = Add<WaterRipples>("WaterRipples");
MeshRenderer swayRenderer = Add<MeshRenderer>("Sway");
swayRenderer.sharedMaterial = new Material(Shader.Find("Sway"));
With<ShaderSwayController>(swayRenderer);
Animator dragon = Add<Animator>("BabyDragon");
GNQBabyDragonQuarryController dragonController = Add<GNQBabyDragonQuarryController>("DragonController", ("dragonAnim", dragon));

// Pod's chase.
List<PathDescription> path = new[] { (0, 0), (2, 0), (2, 2), (4, 2), (4, 4) }.Select(p => new PathDescription { location = new Vector2(p.Item1, p.Item2) }).ToList();
GameObject podAndDog = Make("PodAndDog");
AI dog = Add<AI>("Dog"), topee = Add<AI>("Topee");
With<Animator>(topee);
Pod pod = Add<Pod>("Pod", ("_paths", path), ("_podAndDog", podAndDog), ("_podAndDogAnimation", new AnimationClip { length = 2f }), ("_dog", dog), ("_topee", topee));

scene.SetActive(true);
// The flags are set before the scene change, because ChangeScene runs every
// IInitializeOnSceneLoad, and setup that reads these flags must find them set.
save.SetProgressBoolCharacter("NewJourneyToWithergateCutscene13", true);
save.SetProgressBoolCharacter("BrinestoneDeepsSaved", true);
// Sets ActiveSceneName to "Leftoffarm" and moves the player to (3, 3) before initializing, lowest
// Order first. All three callbacks are null.
portals.ChangeScene(new Vector2(3, 3), "Leftoffarm", null, null, null, SceneFadeType.SwirlFade);
Engine.Run(1f);

Console.WriteLine($"R1 draws: {string.Join(", ", Graphics.drawCalls.Select(d => d.material.shader.name + " x" + d.instanceCount))}; grass _startPlantID={grass.material.GetFloat("_startPlantID")}");
Console.WriteLine($"R2 loaded {loader.allPureDataSceneItems.Count} items");
// The buttons are pressed in this order, and R3 reads item 0 of the list as it stands after the
// third press.
Inspector.Press(loader, "FindColliderGameObject");
Inspector.Press(loader, "ClearExistingPureDataItems");
Inspector.Press(loader, "AddTaggedItemsToPureDataLevel1");
Console.WriteLine($"R3 converted: {loader.allPureDataSceneItems[0].prefabType.prefabName} at {loader.allPureDataSceneItems[0].position}, colliders folded={optimization.GetComponentInChildren<CompositeCollider2D>().pathCount}, legacy active={oldTree.activeSelf}");
Inspector.Press(loader, "EnableDisabledTaggedGameObjects");
Inspector.Press(loader, "FindSceneSubsections");
Console.WriteLine($"R4 subsections found, legacy active again={oldTree.activeSelf}");
Inspector.Press(loader, "ListAllPhysicsItemsToLogfile");
Console.WriteLine($"R5 last log: {lastLog}");
Console.WriteLine($"S1 sway: amount={swayRenderer.material.GetFloat("_SwayAmount")} speed={swayRenderer.material.GetFloat("_SwaySpeed")}");
Console.WriteLine($"E2 flare alpha={flare.color.a:F2}; E3 heat wave at {heatWave.transform.position}; E4 jar at {jar.transform.position}");
Console.WriteLine($"E5 ripples at {ripples.transform.position}, player graphics at {player.Graphics.position}");
dragonController.BegSitting();
Console.WriteLine($"E6 dragon: {dragon.playedState}, IsBegging={dragon.GetBool("IsBegging")}");
Console.WriteLine($"N3 Charon in Leftoffarm: cycle \"{charonNpc._currentCycle.dialogueText[0]}\", shown={charon.gameObject.activeSelf}");
Console.WriteLine($"N6 Lockjaw moved to {lockjaw.transform.position}");

// A single 0.02-second step follows, so anything the character sets in Update shows before the
// print.
amanda.Interact(0);
Engine.Step(0.02f);
Console.WriteLine($"N1/N2 {dialogue.Speaker}: \"{dialogue.CurrentNode.dialogueText[0]}\", Amanda animation {amanda.GetComponent<Animator>().GetInteger("Animation")}");
// Clears the node and runs the end action, which for NPCAI resets _talking so the character can be
// talked to again.
dialogue.CancelDialogue();
Engine.Step(0.02f);
Console.WriteLine($"N2 after the talk Amanda animation {amanda.GetComponent<Animator>().GetInteger("Animation")}");
donovan.Interact(0);
Console.WriteLine($"N4 bust {dialogue.BustName}: \"{dialogue.CurrentNode.dialogueText[0]}\", player paused={player.Paused}");
dialogue.CancelDialogue();
Console.WriteLine($"N4 after the talk player paused={player.Paused}");
lindaInspect.Interact(0);
Console.WriteLine($"N5 \"{dialogue.CurrentNode.dialogueText[0]}\" WakeUp={linda.GetBool("WakeUp")}");
// For an Inspectable, the end action calls EndInteract, which ends the interaction and runs
// EndInteractionAction.
dialogue.CancelDialogue();
Console.WriteLine($"N5 after: WakeUp={linda.GetBool("WakeUp")}");
lockjaw.Interact(0);
Console.WriteLine($"N6 {dialogue.Speaker}: \"{dialogue.CurrentNode.dialogueText[0]}\" [{dialogue.CurrentNode.responses[1].responseText()}]");
// SelectResponse runs response 1's action, then closes the box unless that action pushed a new
// node.
dialogue.SelectResponse(1);

// The wheel is tried first without the quest and then again after StartQuest.
// HasQuestAndCompletedQuest is true only when the quest is both held and completed.
wheel.Interact(0);
Console.WriteLine($"N7 \"{dialogue.CurrentNode.dialogueText[0]}\" [{dialogue.CurrentNode.responses[1].responseText()}]");
dialogue.SelectResponse(1);
player.QuestList.StartQuest("AWheelyBigProblemQuest");
wheel.Interact(0);
Engine.Step(0.02f);
// "wheel gone" uses Unity's object truth test, which is false once the object is destroyed.
Console.WriteLine($"N7 with the quest: completed={player.QuestList.HasQuestAndCompletedQuest("AWheelyBigProblemQuest")}, wheel item={player.Inventory.HasEnough(21102, 1)}, wheel gone={!wheel}");

taxi.Interact(0);
// Cutscene.Begin sets the progress flag named after the cutscene's class, so this flag reads true
// only if cutscene 1 has begun.
Console.WriteLine($"N8 broken taxi: cutscene 1 played={save.GetProgressBoolCharacter("CliveBrokenTaxi1Cutscene")}");
taxi.Interact(0);
Console.WriteLine($"N8 broken taxi: \"{dialogue.CurrentNode.dialogueText[0]}\"");
dialogue.SelectResponse(1);
// The second ChangeScene runs the scene-load setups again, so any setup that reads WildernessTaxi
// sees the new value.
save.SetProgressBoolCharacter("WildernessTaxi", true);
portals.ChangeScene(new Vector2(266.6114f, 219.1894f), "Town10", null, null, null, SceneFadeType.SwirlFade);
// Coins is static and set directly. If the ride charges the fare of 50 through a negative
// AddMoneyAndRegisterSource, 70 should remain.
GameSave.Coins = 120;
taxi.Interact(0);
Console.WriteLine($"N8 fixed taxi: \"{dialogue.CurrentNode.dialogueText[0]}\" [{dialogue.CurrentNode.responses[1].responseText()}] [{dialogue.CurrentNode.responses[2].responseText()}]");
dialogue.SelectResponse(1);
Engine.Run(1f);
Console.WriteLine($"N8 rode: coins {GameSave.Coins}, scene {ScenePortalManager.ActiveSceneName}, player at {player.transform.position}");

Inspector.Press(pod, "ChaseDog");
Engine.Run(6f);
Console.WriteLine($"N9 chase: pod-and-dog shown={podAndDog.activeSelf} at {podAndDog.transform.position}");
Engine.Run(3f);
// Direction is read back from the Animator's integer, where NORTH is 0, EAST 1, SOUTH 2 and WEST
// 3.
Console.WriteLine($"N9 after the clip: pod shown={pod.gameObject.activeSelf}, dog shown={dog.gameObject.activeSelf}, Topee at {topee.transform.position} state {topee.GetComponent<Animator>().GetInteger("Animation")} facing {(Direction)topee.GetComponent<Animator>().GetInteger("Direction")}");
Engine.Run(8f);
// Land and the pecks are counted from the triggers the bird's Animator has fired. "gone" is true
// once the bird object is destroyed.
Console.WriteLine($"E1 bird: landed={birdObject.GetComponent<Animator>().firedTriggers.Contains("Land")}, pecks={birdObject.GetComponent<Animator>().firedTriggers.Count(t => t == "Peck")}, gone after flying off={!birdObject}");
