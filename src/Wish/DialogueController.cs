using System;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The dialogue box: who speaks, the bust shown, and the open node with its responses.
    /// </summary>
    public class DialogueController : SingletonBehaviour<DialogueController>
    {
        Action _onDialogueEnd;

        public string Speaker { get; private set; }
        public string BustName { get; private set; }
        public DialogueNode CurrentNode { get; private set; }

        public void SetDefaultBox(string speakerName)
        {
            Speaker = speakerName;
        }

        public void SetDialogueBustVisuals(Texture bust, string bustName, bool showBust, bool flipBust, bool smallBust, bool animateBust, bool setSpeaker)
        {
            BustName = showBust ? bustName : null;
            if (setSpeaker)
            {
                Speaker = bustName;
            }
        }

        /// <summary>
        /// Shows the node; onDialogueEnd runs once the box closes.
        /// </summary>
        public void PushDialogue(DialogueNode node, Action onDialogueEnd)
        {
            CurrentNode = node;
            _onDialogueEnd = onDialogueEnd;
        }

        public void CancelDialogue()
        {
            if (CurrentNode == null)
            {
                return;
            }
            CurrentNode = null;
            Action onDialogueEnd = _onDialogueEnd;
            _onDialogueEnd = null;
            onDialogueEnd?.Invoke();
        }

        /// <summary>
        /// What a response button does: runs the response's action, then closes the box unless
        /// that action opened another node.
        /// </summary>
        public void SelectResponse(int responseIndex)
        {
            DialogueNode node = CurrentNode;
            node.responses[responseIndex].action?.Invoke();
            if (CurrentNode == node)
            {
                CancelDialogue();
            }
        }
    }
}
