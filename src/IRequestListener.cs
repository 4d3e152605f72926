/// <summary>
/// Extends the base request callbacks with FbLoginSuccess and FbLoginFailed notifications.
/// </summary>
public interface IRequestListener : IBaseRequestListener
{
    void FbLoginSuccess();

    void FbLoginFailed();
}
