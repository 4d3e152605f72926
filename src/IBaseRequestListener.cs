/// <summary>
/// Receives a request's outcome: a result object on success, or an error code and message.
/// </summary>
public interface IBaseRequestListener
{
    void OnRequestSuccess(object obj);

    void OnRequestError(object obj, string errorCode, string msg);
}
