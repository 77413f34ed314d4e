using UnityEngine;


public static class ConsoleProDebug
{
    public static void Clear()
    {
    }

    /// <summary>
    /// Logs to ConsolePro API Filter
    /// </summary>
    /// <param name="inLog">message</param>
    /// <param name="inFilterName">Filter name</param>
    public static void LogToFilter(string inLog, string inFilterName)
    {
        // The CPAPI suffix after the message tells the console to route this entry into the named
        // filter.
        Debug.Log(inLog + "\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"" + inFilterName + "\"}");
    }
    public static void Watch(string inName, string inValue)
    {
        Debug.Log(inName + " : " + inValue + "\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"" + inName + "\"}");
    }
}
