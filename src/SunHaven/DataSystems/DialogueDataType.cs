using System.Collections.Generic;
using UnityEngine;

namespace SunHaven.DataSystems
{
    /// <summary>
    /// One cycle of an NPC's lines.
    /// </summary>
    [CreateAssetMenu(fileName = "New Dialogue", menuName = "Dialogue/DialogueDataType")]
    public class DialogueDataType : ScriptableObject
    {
        public List<string> dialogueText = new List<string>();
    }
}
