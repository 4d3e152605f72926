using System;
using System.Collections.Generic;

/// <summary>
/// The game's log: each entry goes as a LogData to every ILogOutput added.
/// </summary>
public static class FGLog
{
    public class LogData
    {
        public DateTime time;
        // "Log", "Warning" or "Error".
        public string level;
        public string message;
    }

    private static readonly List<ILogOutput> outputs = new List<ILogOutput>();

    public static void AddOutput(ILogOutput output)
    {
        outputs.Add(output);
    }

    public static void Log(string level, string message)
    {
        LogData data = new LogData();
        data.time = DateTime.Now;
        data.level = level;
        data.message = message;
        foreach (ILogOutput output in outputs)
        {
            output.Log(data);
        }
    }

    /// <summary>
    /// Closes and drops every output.
    /// </summary>
    public static void Close()
    {
        foreach (ILogOutput output in outputs)
        {
            output.Close();
        }
        outputs.Clear();
    }
}
