using UnityEngine;

/// <summary>
/// Keeps one instance across scene loads: the first one survives every load, and a copy that a
/// re-loaded scene brings is removed at once, so lookups by tag find the one holding the state.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
