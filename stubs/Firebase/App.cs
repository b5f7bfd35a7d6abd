// Stand-in for Firebase's core (Firebase.App; no Firebase here): dependency check and the error type.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}
