using UnityEngine;

/// <summary>
/// Base of the scene singletons. Instance is the instance registered by Awake or, before that
/// Awake has run, the active one found in the loaded scenes; it is null when there is none.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T s_Instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a new scene's instance is found.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType<T>();
            }
            return s_Instance;
        }
    }

    protected virtual void Awake()
    {
        s_Instance = (T)this;
    }
}
