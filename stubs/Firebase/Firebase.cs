// Stand-in for Firebase (FirebaseApp and Firebase Analytics), plain: dependencies are Available and
// each logged event is printed with its parameters.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string m_Name, m_Value;
        public Parameter(string parameterName, string parameterValue) { m_Name = parameterName; m_Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("Firebase: " + name + string.Concat(parameters.Select(p => " " + p.m_Name + "=" + p.m_Value)));
        }
    }
}
