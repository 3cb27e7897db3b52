using System;

/// <summary>
/// Holds one lazily made instance per T, shared by every thread.
/// </summary>
public class SingletonBase<T> where T : class, new()
{
    private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

    public static T Instance
    {
        get { return _instance.Value; }
    }
}
