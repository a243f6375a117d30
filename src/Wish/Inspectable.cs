/*
 * Opens an inspection box through the shared DialogueController and blocks a second opening until
 * that box's end action has run. Subclasses hook in through the two virtual actions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Something to look at: Interact(0) shows its inspectionText and calls InteractionAction;
    /// when the box closes the interaction ends and EndInteractionAction runs.
    /// </summary>
    public class Inspectable : MonoBehaviour, IInteractable
    {
        [Header("Dialogue")] public string dialogueName;
        [Header("Inspection")] [TextArea(5, 10)] public string inspectionText;

        protected bool interacting;

        public void Interact(int interactType)
        {
            // Any type but 0 does nothing, and so does a second call while the box is still open.
            if (interactType != 0 || interacting)
            {
                return;
            }
            interacting = true;
            DialogueController.Instance.SetDefaultBox(dialogueName);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = new List<string>
                {
                    inspectionText
                }
            }, () => EndInteract(0));
            InteractionAction();
        }

        /// <summary>
        /// If the box's end action calls this, CancelDialogue finds no open node and returns. If
        /// this is called directly, it closes the box, and the box's end action calls back here but
        /// finds interacting already false.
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

        public virtual void InteractionAction()
        {
        }

        public virtual void EndInteractionAction()
        {
        }
    }
}
