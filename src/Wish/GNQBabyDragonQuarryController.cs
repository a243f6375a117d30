/*
 * Exposes one public call per baby dragon pose, each jumping the animator straight to a named
 * state. Both begging poses set IsBegging true, and Idle and Walk clear it. Flying and HitRocks
 * leave it as the last call set it.
 */
using UnityEngine;

namespace Wish
{
    public class GNQBabyDragonQuarryController : MonoBehaviour
    {
        [SerializeField] Animator dragonAnim;
        [SerializeField] MeshGenerator mGen;
        
        public void Flying()
        {
            dragonAnim.Play("BabyDragon_Fly");
        }

        public void HitRocks()
        {
            dragonAnim.Play("BabyDragon_FlyHurtStart");
        }

        public void Idle()
        {
            dragonAnim.SetBool("IsBegging", false);
            dragonAnim.Play("BabyDragon_Blink");
        }

        public void Walk()
        {
            dragonAnim.SetBool("IsBegging", false);
            dragonAnim.Play("BabyDragon_Walk");
        }

        public void BegStanding()
        {
            dragonAnim.SetBool("IsBegging", true);
            dragonAnim.Play("BabyDragon_PleadingStart");
        }

        public void BegSitting()
        {
            dragonAnim.SetBool("IsBegging", true);
            dragonAnim.Play("BabyDragon_SitPleadingStart");
        }
    }
}
