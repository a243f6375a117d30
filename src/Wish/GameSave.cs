using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The character's progress flags, set as cutscenes and quests move on, and the coins.
    /// </summary>
    public class GameSave : SingletonBehaviour<GameSave>
    {
        public static int Coins;

        readonly Dictionary<string, bool> _progressBools = new Dictionary<string, bool>();

        /// <summary>
        /// A flag never set reads false.
        /// </summary>
        public bool GetProgressBoolCharacter(string progressName)
        {
            return _progressBools.TryGetValue(progressName, out bool value) && value;
        }

        public void SetProgressBoolCharacter(string progressName, bool value)
        {
            _progressBools[progressName] = value;
        }
    }
}
