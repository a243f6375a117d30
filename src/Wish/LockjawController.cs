/*
 * Makes Lockjaw an interactable entity that opens one localized line with a single reply, which
 * ends the talk. On scene load, once BrinestoneDeepsSaved is set, it moves to a fixed spot. The
 * interacting flag stops Interact and EndInteract from acting twice. InteractionAction and
 * EndInteractionAction are empty virtual hooks for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using SunHaven.DataSystems;
using DG.Tweening;
using Sirenix.Utilities;
using I2.Loc;

namespace Wish
{
    public class LockjawController : Entity, IInteractable, IInitializeOnSceneLoad
    {
        #region Attributes
        /// <summary>
        /// Shifts the interaction point; its y feeds both the y and z components (see
        /// InteractionPoint).
        /// </summary>
        public Vector2 interactionOffset = new Vector2(1f, 0f);
        [Header("Interaction")] public string interactionText;
        [Header("Dialogue")] public string dialogueName;
        [Header("Inspection")] [TextArea(5, 10)] public string inspectionText;

        protected bool interacting;
        protected Transform inspectionPoint;
        #endregion

        #region Inspectable

        public int Order => 50;

        public void Initialize()
        {
            if(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("BrinestoneDeepsSaved"))
            {
                transform.position = new Vector3(504.4583f, 338.056f, 0);
            }
        }

        public void Interact(int interactType)
        {
            if (interactType != 0)
            {
                return;
            }

            if (!interacting)
            {
                interacting = true;
                // inspectionText only decides whether the dialogue opens; the text shown comes
                // from ScriptLocalization.
                if (!inspectionText.IsNullOrWhitespace())
                {
                    DialogueController.Instance.SetDefaultBox(ScriptLocalization.TNPCName_Lockjaw);
                    DialogueController.Instance.PushDialogue(new DialogueNode
                    {
                        dialogueText = new List<string>
                        {
                            ScriptLocalization.TNPC_Lockjaw
                        },
                        responses = new Dictionary<int, Response>
                        {
                            {
                                1,
                                new Response()
                                {
                                    action = () => { EndInteract(0); },
                                    responseText = () => { return ScriptLocalization.TNPC_Lockjaw_R1; }
                                }
                            }
                        }
                    }, null);
                }
                else
                {
                    // With blank inspectionText the interaction ends at once, so
                    // EndInteractionAction runs before InteractionAction below.
                    EndInteract(0);
                }
                InteractionAction();
            }
        }

        /// <summary>
        /// Guarded so the dialogue cancel and the end hook happen once per interaction.
        /// </summary>
        public void EndInteract(int interactType)
        {
            if (interacting)
            {
                interacting = false;
                DialogueController.Instance.CancelDialogue();
                EndInteractionAction();
            }
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        /// <summary>
        /// With the default offset (1, 0) this gives position + (1, 0.3486, -0.3586): the offset, a
        /// -0.005 nudge on y and z, and the fixed diagonal step. interactionText here is the
        /// localized name, not the public field.
        /// </summary>
        public virtual InteractionInfo InteractionPoint => new InteractionInfo
        {
            transform = inspectionPoint ? inspectionPoint.transform : transform,
            interactionPoint = transform.position + new Vector3(interactionOffset.x, -0.005f + interactionOffset.y, -0.005f - interactionOffset.y) +
                               new Vector3(0f, 0.35355338f, -0.35355338f), //ignore that
            interactionText = new List<string>
            {
                ScriptLocalization.TNPCName_Lockjaw
            }
        };

        public virtual void InteractionAction()
        {
        }
        
        public virtual void EndInteractionAction()
        {
        }
        #endregion
    }
}
