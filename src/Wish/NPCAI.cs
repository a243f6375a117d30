using SunHaven.DataSystems;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A character that talks: Interact(0) opens the lines of its current dialogue cycle, and
    /// _talking holds until the box closes.
    /// </summary>
    public class NPCAI : AI, IInteractable
    {
        public DialogueDataType _currentCycle;
        protected bool _talking;

        public virtual void Interact(int interactType)
        {
            if (interactType != 0 || _talking)
            {
                return;
            }
            _talking = true;
            DialogueController.Instance.SetDefaultBox(name);
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = _currentCycle.dialogueText
            }, () => _talking = false);
        }
    }
}
