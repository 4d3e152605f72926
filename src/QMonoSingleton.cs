using UnityEngine;

/// <summary>
/// Component singleton base: Instance() returns the T found in the scene, or creates a
/// GameObject named after T that carries it and survives scene loads. A destroyed instance
/// reads as null, so the next call finds or creates a new one; OnSingletonInit runs each time.
/// </summary>
public abstract class QMonoSingleton<T> : MonoBehaviour, ISingleton where T : QMonoSingleton<T>
{
    private static T mInstance;

    public static T Instance()
    {
        if (mInstance == null)
        {
            mInstance = FindObjectOfType<T>();
            if (mInstance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                mInstance = obj.AddComponent<T>();
            }
            mInstance.OnSingletonInit();
        }
        return mInstance;
    }

    public virtual void OnSingletonInit()
    {
    }
}
