/*
 * Shakes the object in place for as long as the component is enabled, starting a new DOTween shake
 * every timeBetweenShake seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class WishJar : MonoBehaviour
    {
        [Header("Shake Settings")]
        public Vector3 shakeStrength = Vector3.one;
        public float timeBetweenShake = 2f;
        public float shakeDuration = 1f;
        public int vibrato = 10;
        public float randomness = 90f;

        void OnEnable()
        {
            Shake();
        }

        void OnDisable()
        {
            StopShake();
        }

        public void Shake()
        {
            StartCoroutine(ShakeRoutine());
        }

        public void StopShake()
        {
            StopAllCoroutines();
        }

        IEnumerator ShakeRoutine()
        {
            // The last two arguments turn off snapping and turn on fade-out, so each shake eases
            // down.
            transform.DOShakePosition(shakeDuration, shakeStrength, vibrato, randomness, false, true);

            yield return new WaitForSeconds(timeBetweenShake);
            // Each pass starts a fresh coroutine rather than looping, so StopAllCoroutines in
            // OnDisable ends the chain.
            StartCoroutine(ShakeRoutine());
        }
    }
}
