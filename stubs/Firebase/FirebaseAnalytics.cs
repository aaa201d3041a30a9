// Stand-in for Firebase Analytics (Firebase.Analytics): each event is one console line "[analytics] name".
namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        public string Name { get; }
        public object Value { get; }
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        static void Log(string name) => UnityEngine.Debug.Log("[analytics] " + name);
        public static void LogEvent(string name) => Log(name);
        /// <summary>
        /// Parameters are dropped and only the name goes to the console; real Firebase Analytics
        /// records the event with its parameters.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) => Log(name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Log(name);
        public static void LogEvent(string name, string parameterName, long parameterValue) => Log(name);
        public static void LogEvent(string name, string parameterName, double parameterValue) => Log(name);
    }
}
