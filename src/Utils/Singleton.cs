/*
 * Gives each subclass one static instance: the first object to run Awake registers itself, and
 * later ones destroy their GameObject.
 */
using UnityEngine;

namespace TeltaNix.Utils
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T m_Instance;

        public static T instance
        {
            get
            {
                return m_Instance;
            }

            protected set
            {
                m_Instance = value;
            }
        }

        public static bool IsInstanceExists
        {
            get
            {
                return m_Instance != null;
            }
        }

        protected virtual void Awake()
        {
            // Subclasses that override Awake must call this base for registration to happen.
            if (m_Instance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                m_Instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered object clears the slot, so destroying a duplicate leaves the
            // instance in place.
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }
}
