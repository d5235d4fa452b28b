using UnityEngine;

namespace DalvoMex.Utilities.Unity.Singleton
{
    /// <summary>
    /// Instance finds the live T when it is first read, or again once that one is destroyed, so a
    /// subclass that declares its own Awake still has one.
    /// </summary>
    public class SingletonSP<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
