/// <summary>
/// Implemented by singletons that need an initialisation callback.
/// </summary>
public interface ISingleton
{
    void OnSingletonInit();
}
