using System;

/// <summary>
/// Plain singleton base: Instance() creates the one T through its non-public parameterless
/// constructor on first call, then calls OnSingletonInit.
/// </summary>
public abstract class QSingleton<T> : ISingleton where T : QSingleton<T>
{
    private static T mInstance;

    public static T Instance()
    {
        if (mInstance == null)
        {
            mInstance = (T)Activator.CreateInstance(typeof(T), true);
            mInstance.OnSingletonInit();
        }
        return mInstance;
    }

    public virtual void OnSingletonInit()
    {
    }
}
