using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Component of which the scene holds one; Instance finds the live one and keeps it until it
    /// is destroyed.
    /// </summary>
    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
