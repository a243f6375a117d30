using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Linq;

namespace Wish
{
    /// <summary>
    /// Pod's chase scene: Pod and the dog follow _paths, then a combined Pod-and-dog object plays.
    /// Topee takes a changed copy of the path.
    /// </summary>
    public class Pod : AI
    {
        #region Attributes
        [Header("Pod Settings")]
        [SerializeField] GameObject _podAndDog;
        [SerializeField] AnimationClip _podAndDogAnimation;
        [SerializeField] AI _dog;
        [SerializeField] AI _topee;
        Vector3 _dogStartPos;
        Vector3 _podStartPos;
        Vector3 _topeeStartPos;
        #endregion

        #region Inherited Methods
        protected override void Awake()
        {
            base.Awake();
            _podStartPos = transform.position;
            _dogStartPos = _dog.transform.position;
            _topeeStartPos = _topee.transform.position;
        }
        #endregion
        #region Custom Methods
        [Button]
        public void ChaseDog()
        {
            // Resets all three actors to their start positions so the button can replay the scene.
            transform.position = _podStartPos;
            _dog.transform.position = _dogStartPos;
            _topee.transform.position = _topeeStartPos;

            //Toggle the right gameObjects active
            _podAndDog.SetActive(false);
            _dog.gameObject.SetActive(true);
            gameObject.SetActive(true);
        	 
        	//When the end of _paths is reached
        	SetFullPath(_paths, () => 
            {
                //Disable Pod components and start routine for _dog
                _podAndDog.SetActive(true);
                gameObject.SetActive(false);

                // The combined object appears 0.9 units left of Pod and slides 1.2 units right
                // over 1.25 seconds.
                _podAndDog.transform.position = transform.position + new Vector3(-0.9f, 0, 0);
                _podAndDog.transform.DOBlendableLocalMoveBy(new Vector3(1.2f, 0f, 0f), 1.25f).SetEase(Ease.OutQuad);

                // Once the combined clip ends, the separate Pod and dog come back.
                DOVirtual.DelayedCall(_podAndDogAnimation.length, () => 
            	{
                    _podAndDog.SetActive(false);
                    _dog.gameObject.SetActive(true);
                    gameObject.SetActive(true);
            	});
                
                // Times taken as fractions of the clip over 62 parts: the dog is sent toward path
                // point 4 at 5/62 and hidden at 17/62. For a 62 frame clip these are frames 5 and
                // 17.
                DOVirtual.DelayedCall((_podAndDogAnimation.length * 5) / 62, () => 
                {
                    _dog.SetTarget(_paths[4].location + new Vector2(0.75f, 0), 0f, 0.8f);
                });

                DOVirtual.DelayedCall((_podAndDogAnimation.length * 17) / 62, () => 
                {
                    _dog.gameObject.SetActive(false);
                });

            }, 0f, true);
            // The dog starts the same path at once, alongside Pod.
            _dog.SetFullPath(_paths);

            //Start routine for _topee
            //Clone the list description first since we can't mess with _paths
            var pathsCopy = _paths.Clone().ToList();

            //Extend the new path down a little
            // Copies point 1 and moves it 1 unit down as a new last stop. Point 4 moves 1 unit
            // right before the first point is removed, so the shifted point ends up at index 3.
            PathDescription lastStop = (PathDescription)pathsCopy[1].Clone();
            lastStop.location += new Vector2(0f, -1f);
            pathsCopy.Add(lastStop);
            pathsCopy[4].location += new Vector2(1f, 0f);
            pathsCopy.RemoveAt(0);

            //Start the journey!
            _topee.SetFullPath(pathsCopy, () => 
            {
                // At the end Topee stays facing south in animation state 0.
                _topee.SetAnimationStatePermanent(0, Direction.SOUTH);
            }, 0f, true);
        }
        #endregion
    }
}
