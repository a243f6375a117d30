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

            while (true)
            {
                var randX = Random.Range(-10f, 10f);
                var randDur = Random.Range(3f, 5f);

                // Moves sideways by up to 10 units, then back by the same offset, so the drift
                // stays roughly centred on the start.
                transform.DOMove(transform.position + transform.right * randX, randDur);
                // The wait is fixed at 3 seconds while tweens last 3 to 5, so the next move can
                // begin while the previous one is still running.
                yield return new WaitForSeconds(3f);
                transform.DOMove(transform.position + transform.right * -randX, randDur);
                yield return new WaitForSeconds(3f);
            }
        }
    }
}
