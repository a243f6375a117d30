using System;
using System.Collections.Generic;

namespace Wish
{
    /// <summary>
    /// The quests that the player holds, and which of them are completed; a completed quest is
    /// still held.
    /// </summary>
    public class QuestList
    {
        readonly HashSet<string> _quests = new HashSet<string>();
        readonly HashSet<string> _completedQuests = new HashSet<string>();

        public void StartQuest(string questName)
        {
            _quests.Add(questName);
        }

        public bool HasQuest(string questName)
        {
            return _quests.Contains(questName);
        }

        public bool HasQuestAndCompletedQuest(string questName)
        {
            return _quests.Contains(questName) && _completedQuests.Contains(questName);
        }

        public void CompleteQuest(string questName, Action onCompleted)
        {
            _quests.Add(questName);
            _completedQuests.Add(questName);
            onCompleted?.Invoke();
        }
    }
}
