/*
 * Gives each T a static instance found in the scene on first use and cached; none is ever created,
 * so when no instance is found the result is null.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
                m_instance = FindObjectOfType<T>();
            return m_instance;
        }
    }
}
