/*
 * Tests for character and NPC scripts built on the SceneTest base. Each test builds its objects
 * with Add, giving named values for the scripts' fields, and loads a scene with Load. It then
 * drives the scene through Interact, Dialogue, Engine steps, inventory, quests and save progress
 * flags. The checks cover dialogue text, speakers, animator values, positions and whether objects
 * are still alive. Static state such as SceneLoadRecorder.initialized lasts beyond a single test,
 * so a test that reads it must reset it first.
 */
using System.Collections.Generic;
using System.Linq;
using SunHaven.DataSystems;
using UnityEditor;
using UnityEngine;
using Wish;
using Xunit;

namespace Tests
{
    public class CharacterTests : SceneTest
    {
        /// <summary>
        /// Gives the text of the response at the given index on the node now open. With no node
        /// open, CurrentNode is null and the call throws.
        /// </summary>
        static string Response(int index) => Dialogue.CurrentNode.responses[index].responseText();

        /// <summary>
        /// Each instance appends its Order to one static list when it is initialized. Order
        /// therefore shows the sequence in which all recorders were called.
        /// </summary>
        class SceneLoadRecorder : MonoBehaviour, IInitializeOnSceneLoad
        {
            public static readonly List<int> initialized = new List<int>();
            public int order;
            public int Order => order;
            public void Initialize() => initialized.Add(Order);
        }

        [Fact]
        public void SceneChangeMovesThePlayerAndInitializesInAscendingOrder()
        {
            // The list is static, so entries left by an earlier test would stay in it without this
            // clear.
            SceneLoadRecorder.initialized.Clear();
            // The recorders are added as 1000, 10, 50, out of sorted order. Getting 10, 50, 1000
            // back shows that loading sorts by Order rather than keeping the order in which they
            // were added.
            foreach (int order in new[] { 1000, 10, 50 })
            {
                Add<SceneLoadRecorder>("Recorder").order = order;
            }
            Load("Town10", new Vector2(3, 4));
            Assert.Equal(new[] { 10, 50, 1000 }, SceneLoadRecorder.initialized);
            // The two-dimensional spawn point (3, 4) ends up as the position (3, 4, 0).
            Assert.Equal(("Town10", new Vector3(3, 4, 0)), (ScenePortalManager.ActiveSceneName, player.transform.position));
        }

        [Fact]
        public void NpcTalksItsCurrentCycleUntilTheBoxCloses()
        {
            Lynn lynn = Add<Lynn>("Lynn", ("_currentCycle", Lines("Lovely day.", "Isn't it?")));
            Load("Town10");
            // Interact with 1 opens nothing; only 0 starts the talk.
            lynn.Interact(1);
            Assert.Null(Dialogue.CurrentNode);
            lynn.Interact(0);
            DialogueNode node = Dialogue.CurrentNode;
            Assert.Equal("Lynn", Dialogue.Speaker);
            Assert.Equal(new[] { "Lovely day.", "Isn't it?" }, node.dialogueText);
            // Interacting again while the box is open keeps the same node instead of restarting
            // the talk.
            lynn.Interact(0);
            Assert.Same(node, Dialogue.CurrentNode);
            Dialogue.CancelDialogue();
            // Once the box is cancelled, the next talk builds a new node that starts again from
            // the first line.
            lynn.Interact(0);
            Assert.NotSame(node, Dialogue.CurrentNode);
            Assert.Equal("Lovely day.", Line);
        }

        [Fact]
        public void AmandaShowsAnimationZeroOnlyWhileTalking()
        {
            Amanda amanda = Add<Amanda>("Amanda", ("_currentCycle", Lines("Hi!")));
            Animator animator = amanda.gameObject.AddComponent<Animator>();
            Load("Town10");
            // A frame is stepped before each check so the script's per-frame update has written
            // Animation. The value is 1 before the talk, 0 during it and 1 after it.
            Engine.Step(0.1f);
            Assert.Equal(1, animator.GetInteger("Animation"));
            amanda.Interact(0);
            Engine.Step(0.1f);
            Assert.Equal(0, animator.GetInteger("Animation"));
            Dialogue.CancelDialogue();
            Engine.Step(0.1f);
            Assert.Equal(1, animator.GetInteger("Animation"));
        }

        [Fact]
        public void CharonPicksHisCycleByTheCutsceneFlagAndHidesInLeftoffarmUntilHisFlag()
        {
            NPCAI npc = Add<NPCAI>("Charon", ("_currentCycle", Lines("Old")));
            DialogueDataType normal = Lines("Normal"), heatViper = Lines("Heat viper");
            Charon charon = Add<Charon>("CharonSwitch", ("charon", npc), ("newNormal", normal), ("newHeatViper", heatViper));
            Load("Leftoffarm");
            // With neither flag set, loading Leftoffarm picks the heat-viper cycle and deactivates
            // the switch object itself.
            Assert.Equal((heatViper, false), (npc._currentCycle, charon.gameObject.activeSelf));

            save.SetProgressBoolCharacter("Charon", true);
            save.SetProgressBoolCharacter("NewJourneyToWithergateCutscene13", true);
            Load("Leftoffarm");
            Assert.Equal((normal, true), (npc._currentCycle, charon.gameObject.activeSelf));

            save.SetProgressBoolCharacter("Charon", false);
            save.SetProgressBoolCharacter("NewJourneyToWithergateCutscene13", false);
            // Outside Leftoffarm, with both flags cleared, the heat-viper cycle is picked again
            // and the switch object stays active.
            Load("Town9NorthEntrance6");
            Assert.Equal((heatViper, true), (npc._currentCycle, charon.gameObject.activeSelf));
            // Town10 keeps a cycle that was set by hand. Town9NorthEntrance6 above replaced the
            // normal cycle with the heat-viper one.
            npc._currentCycle = normal;
            Load("Town10");
            Assert.Equal((normal, true), (npc._currentCycle, charon.gameObject.activeSelf));
        }

        [Fact]
        public void DonovanShowsHisLinesAndPausesThePlayerUntilTheBoxCloses()
        {
            Donovan donovan = Add<Donovan>("Donovan");
            Load("Town10");
            // Interact with 1 neither opens dialogue nor pauses the player.
            donovan.Interact(1);
            Assert.False(player.Paused);
            donovan.Interact(0);
            // No text is given to Donovan, so the line checked below comes from the script itself.
            Assert.Equal(("Donovan", "Donovan", true), (Dialogue.BustName, Dialogue.Speaker, player.Paused));
            Assert.Equal(new[] { "Nothing like a nice bone to hit the spot, this is exactly what I need! Thanks, I'll remember this." }, Dialogue.CurrentNode.dialogueText);
            Dialogue.CancelDialogue();
            Assert.False(player.Paused);
        }

        [Fact]
        public void LindaWakesWhileInspected()
        {
            Animator animator = Add<Animator>("LindaGraphics");
            LindaInspect linda = Add<LindaInspect>("Linda", ("anim", animator), ("inspectionText", "She is asleep."));
            Load("Town10");
            linda.Interact(0);
            // The Animator's WakeUp bool follows the inspection box: true while it is open and
            // false once it is cancelled.
            Assert.Equal(("She is asleep.", true), (Line, animator.GetBool("WakeUp")));
            Dialogue.CancelDialogue();
            Assert.False(animator.GetBool("WakeUp"));
            linda.Interact(0);
            Assert.True(animator.GetBool("WakeUp"));
        }

        [Fact]
        public void LockjawMovesOnceSavedAndTalksInTheGamesLanguage()
        {
            LockjawController lockjaw = Add<LockjawController>("Lockjaw", ("inspectionText", "A crab."));
            lockjaw.transform.position = Vector3.one;
            // Without the BrinestoneDeepsSaved flag, loading leaves Lockjaw where it was placed.
            // With the flag set, the next load moves it to the fixed point checked below.
            Load("BrinestoneDeeps");
            Assert.Equal(Vector3.one, lockjaw.transform.position);
            save.SetProgressBoolCharacter("BrinestoneDeepsSaved", true);
            Load("BrinestoneDeeps");
            Assert.Equal(new Vector3(504.4583f, 338.056f, 0), lockjaw.transform.position);

            lockjaw.Interact(0);
            // The script supplies Lockjaw's own line, not the inspectionText it was given.
            // Selecting response 1, "Leave Lockjaw be.", closes the box.
            Assert.Equal(("Lockjaw", "Lockjaw eyes you from the water and snaps its great jaw shut.", "Leave Lockjaw be."), (Dialogue.Speaker, Line, Response(1)));
            Dialogue.SelectResponse(1);
            Assert.Null(Dialogue.CurrentNode);

            // Text of a single space opens no dialogue. Restoring real text makes Interact open a
            // node again.
            lockjaw.inspectionText = " ";
            lockjaw.Interact(0);
            Assert.Null(Dialogue.CurrentNode);
            lockjaw.inspectionText = "A crab.";
            lockjaw.Interact(0);
            Assert.NotNull(Dialogue.CurrentNode);
        }

        /// <summary>
        /// Each case is one way the wheel counts as found or no longer needed: one of two progress
        /// flags, item 21102 in the inventory, or the WheelinNDealinQuest completed.
        /// </summary>
        [Theory]
        [InlineData("WildernessTaxi")]
        [InlineData("FoundLostCartWheel")]
        [InlineData("wheel in the bag")]
        [InlineData("repair quest done")]
        public void WheelIsRemovedOnLoadOnceFoundOrNoLongerNeeded(string state)
        {
            LostTaxiWheelController wheel = Add<LostTaxiWheelController>("Wheel");
            if (state == "wheel in the bag")
            {
                player.Inventory.AddItem(21102);
            }
            else if (state == "repair quest done")
            {
                player.QuestList.CompleteQuest("WheelinNDealinQuest", null);
            }
            else
            {
                save.SetProgressBoolCharacter(state, true);
            }
            Load("Town10");
            Engine.Step(0.1f);
            // Assert.False on a destroyed object works because the engine's Object converts to
            // false once destroyed.
            Assert.False(wheel);
        }

        [Fact]
        public void WheelCompletesTheQuestOrElseIsRemarkedOn()
        {
            LostTaxiWheelController wheel = Add<LostTaxiWheelController>("Wheel");
            // With only this quest started, the wheel stays and talking to it gives the remark
            // with no speaker name.
            player.QuestList.StartQuest("WheelinNDealinQuest");
            Load("Town10");
            Engine.Step(0.1f);
            Assert.True(wheel);
            wheel.Interact(0);
            Assert.Equal(("", "What's this in the tall grass? A wagon wheel? Who could have lost this?", "See ya!"), (Dialogue.Speaker, Line, Response(1)));
            Dialogue.SelectResponse(1);
            Assert.Null(Dialogue.CurrentNode);

            // Once AWheelyBigProblemQuest is started, Interact opens no dialogue. After a frame,
            // that quest is completed, item 21102 has been given and the wheel is gone.
            player.QuestList.StartQuest("AWheelyBigProblemQuest");
            wheel.Interact(0);
            Engine.Step(0.1f);
            Assert.Null(Dialogue.CurrentNode);
            Assert.True(player.QuestList.HasQuestAndCompletedQuest("AWheelyBigProblemQuest") && player.Inventory.HasEnough(21102, 1));
            Assert.False(wheel);
        }

        /// <summary>
        /// Builds a taxi with a fare of 50. It gets separate Animators for the fixed and broken
        /// carts and three broken-cart cutscenes.
        /// </summary>
        SunHavenTaxi Taxi(out Animator fixedCart, out Animator brokenCart)
        {
            fixedCart = Add<Animator>("FixedCart");
            brokenCart = Add<Animator>("BrokenCart");
            return Add<SunHavenTaxi>("Taxi", ("taxiFare", 50), ("brokenAnim", brokenCart), ("fixedAnim", fixedCart),
                ("brokenCutscene1", Add<CliveBrokenTaxi1Cutscene>("Cutscene1")), ("brokenCutscene2", Add<CliveBrokenTaxi2Cutscene>("Cutscene2")),
                ("brokenCutscene3", Add<CliveBrokenTaxi3Cutscene>("Cutscene3")));
        }

        [Fact]
        public void BrokenTaxiPlaysItsCutscenesInOrderAsTheyAreAllowed()
        {
            SunHavenTaxi taxi = Taxi(out Animator fixedCart, out Animator brokenCart);
            Load("Town10");
            // Talks once and returns the line shown, closing it with response 1. A null result
            // means a cutscene played instead of dialogue.
            string Talk()
            {
                taxi.Interact(0);
                string line = Line;
                if (line != null)
                {
                    Dialogue.SelectResponse(1);
                }
                return line;
            }
            // Reads the flag named after the cutscene; for example 2 reads
            // CliveBrokenTaxi2Cutscene.
            bool Played(int cutscene) => save.GetProgressBoolCharacter("CliveBrokenTaxi" + cutscene + "Cutscene");
            const string broken = "Cart still broke. Ain't going nowhere.";

            // Cutscene 1 plays on the first talk. Cutscene 2 waits for WheelinNDealinQuest.
            // Cutscene 3 needs both WheelRepairQuest and item 1201, so starting the quest alone
            // still gives the broken line.
            Assert.Equal((null, true, false), (Talk(), Played(1), Played(2)));
            Assert.Equal(broken, Talk());
            player.QuestList.StartQuest("WheelinNDealinQuest");
            Assert.Equal((null, true, false), (Talk(), Played(2), Played(3)));
            player.QuestList.StartQuest("WheelRepairQuest");
            Assert.Equal(broken, Talk());
            player.Inventory.AddItem(1201);
            Assert.Equal((null, true), (Talk(), Played(3)));
            taxi.Interact(0);
            // After all three cutscenes, Clive only repeats the broken line. Closing the talk
            // turns both carts to SHTaxi_IdleWest.
            Assert.Equal(("Clive", broken, "See ya!"), (Dialogue.Speaker, Line, Response(1)));
            Dialogue.SelectResponse(1);
            Assert.Equal((null, "SHTaxi_IdleWest", "SHTaxi_IdleWest"), (Dialogue.CurrentNode, fixedCart.playedState, brokenCart.playedState));
        }

        [Fact]
        public void FixedTaxiChargesTheFareAndDrivesToTheOtherEnd()
        {
            SunHavenTaxi taxi = Taxi(out Animator cart, out _);
            save.SetProgressBoolCharacter("WildernessTaxi", true);
            GameSave.Coins = 70;
            Load("Town10");
            taxi.Interact(0);
            // While the offer is open, the cart faces south and the player faces north. The yes
            // response shows the fare of 50 as a cost.
            Assert.Equal(("Clive", "Hm? Going out to the deep wilderness?", "<b>(-50 <sprite=\"gold_icon\" index=0>)</b> Yes, please.", "Not today."), (Dialogue.Speaker, Line, Response(1), Response(2)));
            Assert.Equal(("SHTaxi_IdleSouth", Direction.NORTH), (cart.playedState, player.facingDirection));
            Dialogue.SelectResponse(1);
            // The fare of 50 is taken from 70 coins, leaving 20.
            Assert.Equal(20, GameSave.Coins);
            // The scene is still Town10 at 0.4 seconds and WildernessTaxi by 0.6 seconds. The
            // player then stands at the fixed arrival point.
            Engine.Run(0.4f);
            Assert.Equal("Town10", ScenePortalManager.ActiveSceneName);
            Engine.Run(0.2f);
            Assert.Equal(("WildernessTaxi", new Vector3(101.707f, 123.4622f, 0)), (ScenePortalManager.ActiveSceneName, player.transform.position));

            GameSave.Coins = 50;
            // A second taxi is added in the scene now loaded and offers the ride back. Exactly 50
            // coins is enough and leaves 0.
            SunHavenTaxi wildernessTaxi = Taxi(out _, out _);
            wildernessTaxi.Interact(0);
            Assert.StartsWith("You headin' into", Line);
            Dialogue.SelectResponse(1);
            Engine.Run(0.6f);
            Assert.Equal((0, "Town10", new Vector3(266.6114f, 219.1894f, 0)), (GameSave.Coins, ScenePortalManager.ActiveSceneName, player.transform.position));
        }

        [Fact]
        public void TaxiRefusesARideShortOfCoinsAndTurnsWestWhenTheTalkEnds()
        {
            SunHavenTaxi taxi = Taxi(out Animator cart, out _);
            save.SetProgressBoolCharacter("WildernessTaxi", true);
            GameSave.Coins = 49;
            Load("Town10");
            taxi.Interact(0);
            // With 49 coins against the fare of 50, the yes response is wrapped in a red color
            // tag.
            Assert.Equal("<color=\"red\"><b>(-50 <sprite=\"gold_icon\" index=0>)</b> Yes, please.</color>", Response(1));
            Dialogue.SelectResponse(1);
            Assert.Equal(("Sorry, you don't have enough money. Guess you're walking...", "See ya!"), (Line, Response(1)));
            Dialogue.SelectResponse(1);
            Engine.Run(1f);
            // The refusal takes no coins and moves no scene. Ending the talk turns the cart west.
            Assert.Equal((49, "Town10", null, "SHTaxi_IdleWest"), (GameSave.Coins, ScenePortalManager.ActiveSceneName, Dialogue.CurrentNode, cart.playedState));

            taxi.Interact(0);
            Assert.Equal("SHTaxi_IdleSouth", cart.playedState);
            // Response 2, "Not today.", closes the talk at once and also turns the cart west.
            Dialogue.SelectResponse(2);
            Assert.Equal((null, "SHTaxi_IdleWest"), (Dialogue.CurrentNode, cart.playedState));
        }

        [Fact]
        public void PodChasesTheDogAndTopeeWalksAChangedCopyOfThePath()
        {
            // Five path points from (0, 0) to (4, 4), held in a list that is checked again at the
            // end.
            List<PathDescription> path = new[] { (0, 0), (2, 0), (2, 2), (4, 2), (4, 4) }.Select(p => new PathDescription { location = new Vector2(p.Item1, p.Item2) }).ToList();
            GameObject podAndDog = Make("PodAndDog");
            AI dog = Add<AI>("Dog"), topee = Add<AI>("Topee");
            Animator topeeAnimator = topee.gameObject.AddComponent<Animator>();
            Pod pod = Add<Pod>("Pod", ("_paths", path), ("_podAndDog", podAndDog), ("_podAndDogAnimation", new AnimationClip { length = 6.2f }), ("_dog", dog), ("_topee", topee));
            dog.transform.position = new Vector3(1, 1, 0);
            Load("Town10");
            pod.transform.position = new Vector3(7, 7, 0);
            dog.transform.position = new Vector3(7, 7, 0);

            Inspector.Press(pod, "ChaseDog");
            // ChaseDog puts Pod on the first path point and returns the dog to (1, 1). That is
            // where it stood at load; it was moved to (7, 7) after loading. The pair object starts
            // hidden.
            Assert.Equal((Vector3.zero, new Vector3(1, 1, 0), false), (pod.transform.position, dog.transform.position, podAndDog.activeSelf));
            // By 4.2 seconds Pod is hidden and the combined pair object, which plays the
            // 6.2-second clip, is shown.
            Engine.Run(4.2f);
            Assert.Equal((false, true), (pod.gameObject.activeSelf, podAndDog.activeSelf));
            Engine.Run(1.3f);
            // The dog runs on toward point 4 from 5/62 of the clip, and the pair has slid 1.2 right.
            Assert.Equal(new Vector3(4.3f, 4, 0), podAndDog.transform.position);
            Assert.True(dog.gameObject.activeSelf && dog.transform.position.x > 4);
            // Half a second later the dog has gone inactive.
            Engine.Run(0.5f);
            Assert.False(dog.gameObject.activeSelf);
            // By about 10.5 seconds in all, Pod and the dog are both back and the pair object is
            // hidden again.
            Engine.Run(4.5f);
            Assert.Equal((true, true, false), (pod.gameObject.activeSelf, dog.gameObject.activeSelf, podAndDog.activeSelf));

            // Topee ends at (2, -1) facing south with Animation 0. The shared list still holds the
            // original five points, so Topee's path changes were made to a copy.
            Assert.Equal((new Vector3(2, -1, 0), 0, Direction.SOUTH), (topee.transform.position, topeeAnimator.GetInteger("Animation"), (Direction)topeeAnimator.GetInteger("Direction")));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(4, 2), new Vector2(4, 4) }, path.Select(p => p.location));
        }
    }
}
