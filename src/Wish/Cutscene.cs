using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A scripted scene; once begun, the progress flag of its own class name is set, so that
    /// what waits on it moves on. Its shots are made in the scene, not here.
    /// </summary>
    public class Cutscene : MonoBehaviour
    {
        public void Begin()
        {
            SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter(GetType().Name, true);
        }
    }
}
