// Stand-in for Firebase and Firebase Analytics (analytics server, not rebuilt): the dependency check
// finds everything available at once, and each event is written as a log line "analytics: ...".
using System;
using System.Linq;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    // The finished task that CheckAndFixDependenciesAsync hands back: a continuation runs at once.
    public sealed class DependencyStatusTask
    {
        public DependencyStatus Result { get; } = DependencyStatus.Available;

        public void ContinueWith(Action<DependencyStatusTask> continuation)
        {
            // Returns nothing, whereas ContinueWith on the Task that Firebase hands back returns a
            // new Task.
            continuation(this);
        }
    }

    public static class FirebaseApp
    {
        public static DependencyStatusTask CheckAndFixDependenciesAsync()
        {
            return new DependencyStatusTask();
        }
    }
}

namespace Firebase.Analytics
{
    public sealed class Parameter
    {
        private readonly string _textM;

        public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        public Parameter(string parameterName, double parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue)
        {
        }

        private Parameter(string parameterName, object parameterValue)
        {
            _textM = parameterName + "=" + parameterValue;
        }

        public override string ToString()
        {
            return _textM;
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelStart = "level_start";
        public const string EventLogin = "login";
        public const string EventPostScore = "post_score";
        public const string ParameterScore = "score";

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Debug.Log("analytics: collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            // The screen class is ignored here; Firebase Analytics records it along with the
            // screen name.
            Debug.Log("analytics: screen " + screenName);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log(string.Join(" ", new[] { "analytics:", name }.Concat(parameters.Select(parameter => parameter.ToString()))));
        }
    }
}
