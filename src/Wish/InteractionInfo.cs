using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Where the interaction prompt of an interactable stands, and what it says.
    /// </summary>
    public class InteractionInfo
    {
        public Transform transform;
        public Vector3 interactionPoint;
        public List<string> interactionText;
    }
}
