/*
 * Mirrors an inspection on the animator: WakeUp is set true when the interaction action runs and
 * false when it ends.
 */
using UnityEngine;

namespace Wish
{
    public class LindaInspect : Inspectable
    {
        [SerializeField] Animator anim;
        public override void InteractionAction()
        {
            anim.SetBool("WakeUp", true);
        }

        public override void EndInteractionAction()
        {
            anim.SetBool("WakeUp", false);
        }


    }
}
