using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The player: its graphics child, its movement of the last frame, what it carries and the
    /// quests it holds.
    /// </summary>
    public class Player : SingletonBehaviour<Player>
    {
        public Direction facingDirection = Direction.SOUTH;

        Vector3 _lastPosition;

        public Transform Graphics { get; private set; }
        public Vector2 HitPosition { get; private set; }
        public Vector2 Velocity { get; private set; }
        public bool Paused { get; private set; }
        public Inventory Inventory { get; } = new Inventory();
        public QuestList QuestList { get; } = new QuestList();

        void Awake()
        {
            Graphics = transform.Find("Graphics");
            _lastPosition = transform.position;
        }

        /// <summary>
        /// Velocity is the distance moved since the last frame over its length.
        /// </summary>
        void Update()
        {
            HitPosition = transform.position;
            Velocity = (transform.position - _lastPosition) / Time.deltaTime;
            _lastPosition = transform.position;
        }

        public void Pause()
        {
            Paused = true;
        }

        public void Unpause()
        {
            Paused = false;
        }

        /// <summary>
        /// A negative amount takes the coins away.
        /// </summary>
        public void AddMoneyAndRegisterSource(int amount, int sourceID, int sourceAmount, MoneySource moneySource, bool showNotification, bool playSound)
        {
            GameSave.Coins += amount;
        }
    }
}
