/*
 * A lost wagon wheel the player can pick up during a quest. On scene load it destroys itself if
 * the taxi is already fixed, the player holds item 21102, WheelinNDealinQuest is completed, or
 * FoundLostCartWheel is set. Interacting while holding AWheelyBigProblemQuest completes that
 * quest, grants item 21102 and removes the wheel. Otherwise a flavour line with one closing reply
 * is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using SunHaven.DataSystems;
using DG.Tweening;

namespace Wish
{
    public class LostTaxiWheelController : Entity, IInteractable, IInitializeOnSceneLoad
    {
        #region Attributes
        protected bool interacting;
        /// <summary>
        /// Serialized so the point can be tuned per wheel; the two strings below are fixed in code.
        /// </summary>
        [SerializeField] Vector2 interactionOffset = new Vector2(1f, 0f);
        protected Transform inspectionPoint;
        string interactionText = "Examine";
        string dialogueName = "";
        #endregion

        #region Inspectable
        /// <summary>
        /// The checks run in order, and the first match destroys the wheel. Holding the 21102 that
        /// Interact grants is enough to remove it on later loads.
        /// </summary>
        public virtual void Initialize()
        {
            if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("WildernessTaxi"))
            {
                Destroy(gameObject);
            }
            else if (Player.Instance.Inventory.HasEnough(21102, 1))
            {
                Destroy(gameObject);
            }
            else if (Player.Instance.QuestList.HasQuestAndCompletedQuest("WheelinNDealinQuest"))
            {
                Destroy(gameObject);
            } 
            else if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("FoundLostCartWheel"))
            {
                Destroy(gameObject);
            }
        }

        public int Order => 1000;

        public void Interact(int interactType)
        {
            if (interactType != 0)
            {
                return;
            }
            // interacting blocks re-entry while the dialogue is open; EndInteract clears it.
            if (!interacting)
            {
                interacting = true;
                // This branch returns before any dialogue, so the wheel is removed in the same
                // call that grants the item.
                if(Player.Instance.QuestList.HasQuest("AWheelyBigProblemQuest"))
                {
                    Player.Instance.QuestList.CompleteQuest("AWheelyBigProblemQuest", null);
                    Player.Instance.Inventory.AddItem(21102);
                    Destroy(gameObject);
                    return;
                }

                DialogueController.Instance.SetDefaultBox(dialogueName);
                DialogueController.Instance.PushDialogue(new DialogueNode
                {
                    dialogueText = new List<string>
                    {
                        "What's this in the tall grass? A wagon wheel? Who could have lost this?"
                    },
                    responses = new Dictionary<int, Response>
                    {
                        {
                            1,
                            new Response()
                            {
                                action = () =>
                                {
                                    // Choosing the reply ends the interaction and closes the box.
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
        }

        public void EndInteract(int interactType)
        {
            if (interacting)
            {
                interacting = false;
                DialogueController.Instance.CancelDialogue();
            }
        }

        public void Target()
        {

        }

        public void UnTarget()
        {

        }
        /// <summary>
        /// Same point as LockjawController: the default offset (1, 0) gives position + (1, 0.3486,
        /// -0.3586).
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
    }

    #endregion
}
