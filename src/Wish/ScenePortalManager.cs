using System;
using System.Linq;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Moves the player between scenes and runs the scene-load setup of every object that has it.
    /// </summary>
    public class ScenePortalManager : SingletonBehaviour<ScenePortalManager>
    {
        public static string ActiveSceneName { get; private set; } = "";

        /// <summary>
        /// Sets the scene, puts the player at the position, then initializes every
        /// IInitializeOnSceneLoad, inactive ones too, in ascending Order.
        /// </summary>
        public void ChangeScene(Vector2 position, string sceneName, Action onSceneLoaded, Action onFadeIn, Action onComplete, SceneFadeType sceneFadeType)
        {
            ActiveSceneName = sceneName;
            Player.Instance.transform.position = position;
            foreach (IInitializeOnSceneLoad initializeOnSceneLoad in FindObjectsOfType<MonoBehaviour>(true).OfType<IInitializeOnSceneLoad>().OrderBy(i => i.Order))
            {
                initializeOnSceneLoad.Initialize();
            }
            onSceneLoaded?.Invoke();
            onFadeIn?.Invoke();
            onComplete?.Invoke();
        }
    }
}
