/*
 * Shows Donovan's line through the shared dialogue box. Interact handles only type 0: it sets the
 * bust visuals, calls the static Talk with the current key without cancelling open dialogue, and
 * pauses the player. Talk looks the key up in a static tree and pushes a node whose close callback
 * unpauses the player.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

#endregion

namespace Wish
{
    public class Donovan : NPCAI
    {
        /// <summary>
        /// Static, so every Donovan shares one key. The key must exist in _dialogueTree, or the
        /// dictionary indexer in Talk throws KeyNotFoundException.
        /// </summary>
        protected static string _currentDialogueKey = "default";

        /// <summary>
        /// Each key maps to lines plus optional response tuples. Null responses, as for default,
        /// means the node offers no choices.
        /// </summary>
        static readonly Dictionary<string,
                (List<string> dialogueText,
                    List<(string text, UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> action)>
                    responses)> _dialogueTree = new Dictionary<string,
                (List<string> dialogueText, List<(string text,
                    UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData> action)> responses)> {
            {
                "default", (new List<string>
                {
                    "Nothing like a nice bone to hit the spot, this is exactly what I need! Thanks, I'll remember this."
                }, null)
            }
        };

        public override void Interact(int interactType)
        {
            if (interactType != 0) return;
            DialogueController.Instance.SetDialogueBustVisuals(null, name, true, false, false, false, true);
            Talk(_currentDialogueKey, false);
            // Pauses the player until the box that Talk opened closes.
            Player.Instance.Pause();
        }

        /// <summary>
        /// Called from Interact with false, so open dialogue is left in place; shows the key's lines
        /// and responses, and ends the player's pause when the box closes.
        /// </summary>
        public static void Talk(string key, bool cancelDialogue = true)
        {
            if (cancelDialogue)
                DialogueController.Instance.CancelDialogue();
            var entry = _dialogueTree[key];
            // Responses are numbered by position starting at 1, so the first tuple answers to key
            // 1, and each action receives null event data. When the tuple list is null, ?. leaves
            // responses null.
            DialogueController.Instance.PushDialogue(new DialogueNode
            {
                dialogueText = entry.dialogueText,
                responses = entry.responses?.Select((response, index) => (response, index)).ToDictionary(r => r.index + 1, r => new Response
                {
                    action = () => r.response.action(null),
                    responseText = () => r.response.text
                })
            }, Player.Instance.Unpause);
        }
    }
}
