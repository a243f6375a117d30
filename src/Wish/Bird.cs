/*
 * Plays a bird's arrival from tweens scheduled in Awake. The bird fades in from transparent while
 * flying in over 3 seconds, fires a Land trigger near arrival, then pecks at random intervals.
 * When _flyAway is set, it later flies off while fading out and destroys itself. The DelayedCalls
 * pass false, so they follow Time.timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class Bird : Entity
    {
        [SerializeField] bool _flyAway = true;
        [SerializeField] AnimationClip _landAnimation;
        Animator _animator;

        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<Animator>();
            //Start the bird fully transparent and fade it in over 3 seconds until it lands using DOTween.
            Renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
            // Read after alpha was set to 0, so the fade starts fully transparent.
            Color color = Renderer.material.GetColor("_Color");
            DOTween.ToAlpha(() => color, x => Renderer.material.SetColor("_Color", x), 1f, 3f).SetEase(Ease.OutExpo);
            _animator.SetInteger("Animation", 3);

            //Move the bird towards the right
            transform.position = new Vector3(transform.position.x - 10 * transform.localScale.x, transform.position.y, transform.position.z - 10);
            // The start offset and these two moves cancel out. The bird starts 10 x localScale.x
            // to the left (to the right when the scale is mirrored) and 10 back in z, and ends
            // where it was placed.
            transform.DOBlendableMoveBy(new Vector3(10 * transform.localScale.x, 0f, 0f), 3).SetEase(Ease.Linear);
            transform.DOBlendableMoveBy(new Vector3(0f, 0f, 10), 3).SetEase(Ease.OutSine).OnComplete(() =>
            {
                StartCoroutine(PeckRoutine());
            });

            //Play the land animation, start a coroutine that trigger a bunch of peck animation
            DOVirtual.DelayedCall(3 - _landAnimation.length / 2, () =>
            {
                // Fired at 3 minus half the land clip's length, so the clip straddles the arrival;
                // a 1 s clip fires at 2.5 s.
                _animator.SetInteger("Animation", 0);
                _animator.SetTrigger("Land");
            }, false);

            if (_flyAway)
            {
                DOVirtual.DelayedCall(Random.Range(10f, 15f), () =>
                {
                    // Ends the peck chain first, so no Peck trigger fires during flight.
                    StopAllCoroutines();
                    _animator.SetInteger("Animation", 3);
                    transform.DOBlendableMoveBy(new Vector3(10 * transform.localScale.x, 0f, 0f), 3).SetEase(Ease.Linear);
                    transform.DOBlendableMoveBy(new Vector3(0f, 0f, -10), 3).SetEase(Ease.InSine).OnComplete(() =>
                    {
                        Destroy(gameObject);
                    });
                    Color birdColor = Renderer.material.GetColor("_Color");
                    DOTween.ToAlpha(() => birdColor, x => Renderer.material.SetColor("_Color", x), 0f, 3f).SetEase(Ease.InExpo);
                }, false);
            }
        }

        /// <summary>
        /// Instead of looping, each round starts a fresh copy of itself after 3 to 5 seconds.
        /// </summary>
        IEnumerator PeckRoutine()
        {
            yield return new WaitForSeconds(Random.Range(3f, 5f));
            _animator.SetTrigger("Peck");
            StartCoroutine(PeckRoutine());
        }
    }
}
