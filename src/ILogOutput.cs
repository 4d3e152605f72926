/// <summary>
/// A sink for FGLog entries, with Close to end output.
/// </summary>
public interface ILogOutput
{
    void Log(FGLog.LogData LogData);

    void Close();
}
