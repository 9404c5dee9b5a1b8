// Stand-in for the Flurry analytics SDK (namespace Analytics): keeps and prints the session and
// each event with its data. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Analytics
{
    public enum LogLevel { None, CriticalOnly, Debug, All }

    public class Flurry
    {
        public static Flurry Instance = new Flurry();

        public LogLevel Level;
        public int Sessions;
        public List<(string name, Dictionary<string, string> data)> Events = new List<(string, Dictionary<string, string>)>();

        public void SetLogLevel(LogLevel level) => Level = level;

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            Sessions++;
            Console.WriteLine("Flurry session started");
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Events.Add((eventName, parameters));
            Console.WriteLine("Flurry event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        }
    }
}
