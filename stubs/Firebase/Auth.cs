// Stand-in for Firebase Authentication (Firebase.Auth; no Firebase here): email/password accounts kept by
// FirebaseServer. Work is done at once; errors come back as a faulted task carrying a FirebaseException.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        volatile FirebaseUser current;

        public FirebaseUser CurrentUser => current;
        public void SignOut() => current = null;

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password) =>
            Do(() => current = FirebaseServer.CreateUser(email, password));

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password) =>
            Do(() => current = FirebaseServer.SignIn(email, password));

        public Task SendPasswordResetEmailAsync(string email) => Do(() => FirebaseServer.SendReset(email));

        internal static Task<T> Do<T>(Func<T> work)
        {
            try { return Task.FromResult(work()); }
            catch (FirebaseException e) { return Task.FromException<T>(e); }
        }
    }

    public sealed class FirebaseUser
    {
        readonly string email;

        internal FirebaseUser(string uid, string email, bool verified)
        {
            UserId = uid; this.email = email; IsEmailVerified = verified;
        }

        public string UserId { get; }
        public bool IsEmailVerified { get; } // as the server said at sign-in

        public Task SendEmailVerificationAsync()
        {
            FirebaseServer.Mail(email, "Verify your email", "verify");
            return Task.CompletedTask;
        }
    }
}
