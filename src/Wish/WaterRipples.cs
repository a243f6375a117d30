/*
 * Each late frame, moves this object one unit above the player's graphics; while no player
 * instance exists, it stays put.
 */
using UnityEngine;

namespace Wish
{
    public class WaterRipples : MonoBehaviour
    {
        private void LateUpdate()
        {
            if (Player.Instance)
            {
                transform.position = Player.Instance.Graphics.position + Vector3.up;
            }
        }
    }
}
