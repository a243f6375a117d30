/*
 * On scene load, picks which dialogue cycle the assigned NPCAI uses: newNormal once the
 * NewJourneyToWithergateCutscene13 progress flag is set, newHeatViper before that. In Leftoffarm
 * it also shows this object only when the Charon flag is set. In Town9NorthEntrance6 visibility is
 * left as it is, and in other scenes nothing changes.
 */
using UnityEngine;
using SunHaven.DataSystems;

namespace Wish
{
    public class Charon : MonoBehaviour, IInitializeOnSceneLoad
    {
        [SerializeField] NPCAI charon;

        [SerializeField] TextAsset heatViper;
        [SerializeField] TextAsset normal;

        [SerializeField] DialogueDataType newHeatViper;
        [SerializeField] DialogueDataType newNormal;

        public void Initialize()
        {

            if (ScenePortalManager.ActiveSceneName.Equals("Leftoffarm"))
            {
                // The object may be hidden here, but the cycle below is still assigned either way.
                gameObject.SetActive(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Charon"));
                if (SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("NewJourneyToWithergateCutscene13"))
                {
                    charon._currentCycle = newNormal;
                }
                else
                {
                    charon._currentCycle = newHeatViper;
                }
            }

            if (ScenePortalManager.ActiveSceneName.Equals("Town9NorthEntrance6"))
            {
                if(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("NewJourneyToWithergateCutscene13"))
                {
                    charon._currentCycle = newNormal;
                }
                else
                {
                    charon._currentCycle = newHeatViper;
                }
            }

        }

        /// <summary>
        /// Scene-load order value; LockjawController uses 50 and LostTaxiWheelController uses 1000.
        /// </summary>
        public int Order => 10;
    }
}
