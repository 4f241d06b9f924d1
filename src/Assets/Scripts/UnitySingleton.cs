using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Keeps one instance of T across scene loads. A copy made when its scene loads again removes
    /// itself; LateAwake runs once, after the instance is set.
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
    {
        private static T _instance;

        protected virtual void Awake()
        {
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            _instance = (T)this;
            DontDestroyOnLoad(gameObject);
            LateAwake();
        }

        protected virtual void LateAwake()
        {
        }
    }
}
