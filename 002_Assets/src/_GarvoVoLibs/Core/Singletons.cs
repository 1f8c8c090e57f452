using UnityEngine;

/// <summary>
/// A component of which the scene holds one: Awake registers it, and Instance hands it out (null
/// before any was created, or once it is destroyed). A subclass registers under the T it derives
/// through, so a game's own subclass is reached through its generic base too.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T current;

    public static T Instance
    {
        get { return current; }
    }

    protected virtual void Awake()
    {
        current = this as T;
    }
}

/// <summary>
/// The maker's singleton base; Instance, _ and instance are the same component.
/// </summary>
public abstract class zfMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
{
    public static T _
    {
        get { return Instance; }
    }

    public static T instance
    {
        get { return Instance; }
    }
}
