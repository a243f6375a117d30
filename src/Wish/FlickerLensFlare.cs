/*
 * Each enable starts an endless coroutine. It dims every LensFlares image to a random alpha of 0.7
 * to 0.8, waits duration, restores full alpha over 0.5 s, and waits again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class FlickerLensFlare : MonoBehaviour
    {
        public Image[] LensFlares;
        public float duration = 0.5f;

        void OnEnable()
        {
            StartCoroutine(Flicker());
        }

        IEnumerator Flicker()
        {
            while (true)
            {
                // Drawn once per cycle, so all flares dim together.
                float fadeAlpha = Random.Range(0.7f, 0.8f);
                float fadeOutDuration = Random.Range(0.5f, 0.6f);

                for (int i = 0; i < LensFlares.Length; i++)
                {
                    //Fade out
                    LensFlares[i].DOFade(fadeAlpha, fadeOutDuration);
                }
                // A cycle lasts 2 x duration. With the default 0.5 s, a dim of up to 0.6 s can
                // still be running when the fade back starts.
                yield return new WaitForSeconds(duration);
                for (int i = 0; i < LensFlares.Length; i++)
                {
                    //Fade in
                    LensFlares[i].DOFade(1f, 0.5f);
                }
                yield return new WaitForSeconds(duration);
            }
        }
    }
}
