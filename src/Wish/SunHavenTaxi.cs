/*
 * Runs Clive's taxi between Town10 and the WildernessTaxi scene. Before the WildernessTaxi
 * progress flag is set, the cart is broken: Interact plays three repair cutscenes in order as
 * their quest and item conditions are met, or else shows a fixed line. After that, Interact offers
 * a ride for taxiFare. Picking the ride calls InteractionAction, which charges the fare and
 * changes scene, or refuses if notEnoughMoney was set when the offer was built. Both cart
 * animators are switched together.
 */
using System.Collections.Generic;
using UnityEngine;
using SunHaven.DataSystems;
using DG.Tweening;

namespace Wish
{
    public class SunHavenTaxi : Entity, IInteractable
    {
        #region Attributes
        /// <summary>
        /// Filled in by Interact for the current scene just before the ride offer is pushed.
        /// </summary>
        string inspectionText;
        protected bool interacting;
        [SerializeField] Vector2 interactionOffset = new Vector2(1f, 0f);
        /// <summary>
        /// Set when the offer is built and read by InteractionAction, so coins are checked at offer
        /// time, not when the reply is picked.
        /// </summary>
        bool notEnoughMoney;
        protected Transform inspectionPoint;
        string interactionText = "Clive";
        string dialogueName = "Clive";
        /// <summary>
        /// Fare in coins; it is shown in the reply and deducted on travel.
        /// </summary>
        [SerializeField] int taxiFare;
        /// <summary>
        /// Broken and fixed cart visuals; both get every Play call, so whichever is shown stays in
        /// sync.
        /// </summary>
        [SerializeField] Animator brokenAnim;
        [SerializeField] Animator fixedAnim;

        /// <summary>
        /// Played in order, each gated on its own progress flag.
        /// </summary>
        [SerializeField] CliveBrokenTaxi1Cutscene brokenCutscene1;
        [SerializeField] CliveBrokenTaxi2Cutscene brokenCutscene2;
        [SerializeField] CliveBrokenTaxi3Cutscene brokenCutscene3;
        #endregion

        #region Inspectable
        public void Interact(int interactType)
        {
            if (interactType != 0)
            {
                return;
            }
            if (!interacting)
            {
                // Turns both carts south on every accepted interaction, including the cutscene
                // branches.
                fixedAnim.Play("SHTaxi_IdleSouth");
                brokenAnim.Play("SHTaxi_IdleSouth");

                // Before WildernessTaxi is set, this branch always returns without offering a
                // ride.
                if(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("WildernessTaxi") == false)
                {
                    //First time interacting with broken taxi
                    if(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("CliveBrokenTaxi1Cutscene") == false)
                    {
                        // First visit; checked first so the later cutscenes cannot play before it.
                        brokenCutscene1.Begin();
                        return;
                    }
                    else if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("CliveBrokenTaxi2Cutscene") == false
                        && Player.Instance.QuestList.HasQuest("WheelinNDealinQuest"))
                    {
                        // The second cutscene waits until WheelinNDealinQuest is held.
                        brokenCutscene2.Begin();
                        return;
                    }
                    else if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("CliveBrokenTaxi3Cutscene") == false
                        && Player.Instance.QuestList.HasQuest("WheelRepairQuest") && Player.Instance.Inventory.HasEnough(1201, 1))
                    {
                        // The third cutscene needs WheelRepairQuest and at least one item 1201.
                        brokenCutscene3.Begin();
                        return;
                    }
                    else
                    {
                        // Only the fallback line sets interacting; the cutscene branches leave it
                        // false, so EndInteract does nothing after them.
                        interacting = true;
                        DialogueController.Instance.SetDefaultBox(dialogueName);
                        DialogueController.Instance.PushDialogue(new DialogueNode
                        {
                            dialogueText = new List<string>
                    {
                        "Cart still broke. Ain't going nowhere."
                    },
                            responses = new Dictionary<int, Response>
                    {
                        {
                            1,
                            new Response()
                            {
                                action = () =>
                                {
                                    EndInteract(0);
                                },
                                responseText = () =>
                                {
                                    return "See ya!";
                                }
                            }
                        }
                    }
                        }, null);
                    }

                    return;
                }
                else
                {
                    // Town10 offers the trip out to the wilderness; any other scene offers the way
                    // back.
                    if (ScenePortalManager.ActiveSceneName.Equals("Town10"))
                    {
                        inspectionText = "Hm? Going out to the deep wilderness?";
                    }
                    else
                    {
                        inspectionText = "You headin' into Sun Haven?";
                    }

                    interacting = true;
                    // Turns the player to face north for the conversation.
                    Player.Instance.facingDirection = Direction.NORTH;
                    string option1 = "";
                    // Coins below the fare (for example, 40 coins against a fare of 50) turn the
                    // option red. The option stays selectable, and InteractionAction refuses it.
                    if (GameSave.Coins < taxiFare)
                    {
                        option1 = $"<color=\"red\"><b>(-{taxiFare} <sprite=\"gold_icon\" index=0>)</b> Yes, please.</color>";
                        notEnoughMoney = true;
                    }
                    else
                    {
                        option1 = $"<b>(-{taxiFare} <sprite=\"gold_icon\" index=0>)</b> Yes, please.";
                        notEnoughMoney = false;
                    }
                    DialogueController.Instance.SetDefaultBox(dialogueName);
                    // Reply 1 travels through InteractionAction and reply 2 ends the interaction.
                    // option1 is captured, so its text is fixed when the offer opens.
                    DialogueController.Instance.PushDialogue(new DialogueNode
                    {
                        dialogueText = new List<string>
                    {
                        inspectionText
                    },
                        responses = new Dictionary<int, Response>
                    {
                        {
                            1,
                            new Response()
                            {
                                action = () =>
                                {
                                    InteractionAction();
                                },
                                responseText = () =>
                                {
                                    return option1;
                                }
                            }
                        },
                        {
                            2,
                            new Response()
                            {
                                action = () =>
                                {
                                    EndInteract(0);
                                },
                                responseText = () =>
                                {
                                    return "Not today.";
                                }
                            }
                        }
                    }
                    }, null);
                }
            }
        }

        /// <summary>
        /// Acts only while interacting: it closes the dialogue and turns both carts back west.
        /// </summary>
        public void EndInteract(int interactType)
        {
            if (interacting)
            {
                interacting = false;
                DialogueController.Instance.CancelDialogue();
                fixedAnim.Play("SHTaxi_IdleWest");
                brokenAnim.Play("SHTaxi_IdleWest");
            }
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }
        /// <summary>
        /// Same interaction point as the other interactables: the default offset (1, 0) gives
        /// position + (1, 0.3486, -0.3586).
        /// </summary>
        public virtual InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = inspectionPoint ? inspectionPoint.transform : transform,
            interactionPoint = transform.position + new Vector3(interactionOffset.x, -0.005f + interactionOffset.y, -0.005f - interactionOffset.y) + new Vector3(0f, 0.35355338f, -0.35355338f), //ignore that
            interactionText = new List<string>
            {
                interactionText
            }
        };

        public virtual void InteractionAction()
        {
            // Pushes the refusal without calling SetDefaultBox again; its reply ends the
            // interaction.
            if (notEnoughMoney)
            {
                DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "Sorry, you don't have enough money. Guess you're walking..."
                    },
                    responses = new Dictionary<int, Response>
                    {
                        {
                            1,
                            new Response()
                            {
                                action = () =>
                                {
                                    EndInteract(0);
                                },
                                responseText = () =>
                                {
                                    return "See ya!";
                                }
                            }
                        }
                    }
                }, null);
                return;
            }
            // Charges the fare by passing its negative.
            Player.Instance.AddMoneyAndRegisterSource(-taxiFare, 60101, 1, MoneySource.Other, true, true);

            // The destination mirrors the offer text: from Town10 to WildernessTaxi, and from
            // anywhere else to Town10, each at a fixed arrival position.
            if(ScenePortalManager.ActiveSceneName.Equals("Town10"))
            {
                // Waits 0.5 s, ignoring Time.timeScale because of the true argument, before the
                // swirl-fade scene change.
                DOVirtual.DelayedCall(0.5f, delegate
                {
                    ScenePortalManager.Instance.ChangeScene(new Vector2(101.707f, 123.4622f), "WildernessTaxi", null, null, null, SceneFadeType.SwirlFade);
                }, true);
            }
            else
            {
                DOVirtual.DelayedCall(0.5f, delegate
                {
                    ScenePortalManager.Instance.ChangeScene(new Vector2(266.6114f, 219.1894f), "Town10", null, null, null, SceneFadeType.SwirlFade);
                }, true);
            }
        }
        
        #endregion
    }
}
