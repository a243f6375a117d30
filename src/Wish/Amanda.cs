/*
 * Each late frame sets the animator's Animation integer to 0 while the inherited _talking flag is
 * set and to 1 otherwise. It also latches wasTalking once talking begins.
 */
using UnityEngine;

namespace Wish
{
    public class Amanda : NPCAI
    {
        #region Override Methods
        protected virtual void LateUpdate()
        {
            if (_talking)
            {
                wasTalking = true;
            }
            animator.SetInteger("Animation", _talking ? 0 : 1);
        }
        #endregion

        #region Private Fields
        bool wasTalking = false;
        bool idle = false;
        #endregion
    }
}
