/*
 * Gives each subclass a static Instance that Awake sets to this object; isAwaked makes later Awake
 * calls on the same object return early.
 */
using UnityEngine;

public abstract class UnitySingleton<T> : MonoBehaviour where T:UnitySingleton<T>
{
    static T m_instance;

    protected bool isAwaked = false;

    public static T Instance
    {
        get
        {
            return m_instance;
        }
    }

    public virtual void Awake()
    {
        if (isAwaked)
        {
            return;
        }

        isAwaked = true;
        T instance = this as T;

        m_instance = instance;
    }
}
