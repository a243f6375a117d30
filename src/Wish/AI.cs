using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A character that walks a path point by point at its own speed, showing the walking state
    /// (Animation 1) toward where it goes, and calls back at the path's end.
    /// </summary>
    public class AI : Entity
    {
        [SerializeField] protected List<PathDescription> _paths = new List<PathDescription>();
        [SerializeField] protected float _speed = 2f;
        protected Animator animator;

        List<PathDescription> _currentPath;
        int _pathIndex;
        Action _onPathComplete;
        float _waitTime;
        float _speedMultiplier = 1f;
        bool _idleAtEnd;
        bool _permanentState;

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Walks the points in order after waitTime seconds; idleAtEnd shows state 0 at the end.
        /// </summary>
        public void SetFullPath(List<PathDescription> paths, Action onComplete = null, float waitTime = 0f, bool idleAtEnd = false)
        {
            _currentPath = paths;
            _pathIndex = 0;
            _onPathComplete = onComplete;
            _waitTime = waitTime;
            _speedMultiplier = 1f;
            _idleAtEnd = idleAtEnd;
            _permanentState = false;
        }

        /// <summary>
        /// Walks to the one point at speedMultiplier times its speed, then stands idle.
        /// </summary>
        public void SetTarget(Vector2 target, float waitTime, float speedMultiplier)
        {
            SetFullPath(new List<PathDescription> { new PathDescription { location = target } }, null, waitTime, true);
            _speedMultiplier = speedMultiplier;
        }

        /// <summary>
        /// Shows the state and direction until the next path, which walking does not change.
        /// </summary>
        public void SetAnimationStatePermanent(int state, Direction direction)
        {
            SetAnimationState(state, direction);
            _permanentState = true;
        }

        protected virtual void Update()
        {
            if (_currentPath == null)
            {
                return;
            }
            if (_waitTime > 0f)
            {
                _waitTime -= Time.deltaTime;
                return;
            }
            Vector2 position = transform.position;
            Vector2 target = _currentPath[_pathIndex].location;
            Vector2 next = Vector2.MoveTowards(position, target, _speed * _speedMultiplier * Time.deltaTime);
            transform.position = new Vector3(next.x, next.y, transform.position.z);
            if (!_permanentState)
            {
                Vector2 step = target - position;
                SetAnimationState(1, Math.Abs(step.x) >= Math.Abs(step.y) ? (step.x >= 0 ? Direction.EAST : Direction.WEST) : (step.y > 0 ? Direction.NORTH : Direction.SOUTH));
            }
            if (next == target && ++_pathIndex >= _currentPath.Count)
            {
                _currentPath = null;
                if (_idleAtEnd && !_permanentState && animator)
                {
                    animator.SetInteger("Animation", 0);
                }
                _onPathComplete?.Invoke();
            }
        }

        void SetAnimationState(int state, Direction direction)
        {
            if (animator)
            {
                animator.SetInteger("Animation", state);
                animator.SetInteger("Direction", (int)direction);
            }
        }
    }
}
