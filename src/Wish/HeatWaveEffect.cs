using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class HeatWaveEffect : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(Flicker());
        }

        IEnumerator Flicker()
        {
            var startPos = transform.position;

            while (true)
            {
                var randX = Random.Range(-10f, 10f);
                var randDur = Random.Range(3f, 5f);

                // Moves sideways by up to 10 units from the start, then back to it, so the drift
                // stays centred on the start.
                transform.DOMove(startPos + transform.right * randX, randDur);
                // The wait is fixed at 3 seconds while tweens last 3 to 5, so the next move can
                // begin while the previous one is still running; both moves aim from the start
                // spot, not from where the running one has got to.
                yield return new WaitForSeconds(3f);
                transform.DOMove(startPos, randDur);
                yield return new WaitForSeconds(3f);
            }
        }
    }
}
