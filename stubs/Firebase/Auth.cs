// Plain stand-in for Firebase Authentication: no real sign-in. The signed-in user comes from the
// environment (GAME_USER_ID, GAME_USER_NAME, GAME_USER_EMAIL, GAME_USER_PHOTO, GAME_USER_PROVIDER);
// with GAME_USER_ID unset or empty nobody is signed in and CurrentUser is null.
using System;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        private readonly object gate = new object();
        private FirebaseUser last;

        private FirebaseAuth()
        {
        }

        /// <summary>The user named by the settings, or null; the same object while they stay the same.</summary>
        public FirebaseUser CurrentUser
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("GAME_USER_ID");
                if (string.IsNullOrEmpty(id)) return null;
                string provider = Environment.GetEnvironmentVariable("GAME_USER_PROVIDER");
                var user = new FirebaseUser(id,
                    Environment.GetEnvironmentVariable("GAME_USER_NAME") ?? "",
                    Environment.GetEnvironmentVariable("GAME_USER_EMAIL") ?? "",
                    Environment.GetEnvironmentVariable("GAME_USER_PHOTO"),
                    string.IsNullOrEmpty(provider) ? "google.com" : provider);
                lock (gate)
                {
                    if (last == null || !last.SameAs(user)) last = user;
                    return last;
                }
            }
        }
    }

    public sealed class FirebaseUser
    {
        private readonly string photo;

        public string UserId { get; }
        public string DisplayName { get; }
        public string Email { get; }
        public string ProviderId { get; }

        /// <summary>GAME_USER_PHOTO as an absolute Uri, or null when unset or not one.</summary>
        public Uri PhotoUrl
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(photo, UriKind.Absolute, out uri) ? uri : null;
            }
        }

        internal FirebaseUser(string userId, string displayName, string email, string photo, string providerId)
        {
            UserId = userId;
            DisplayName = displayName;
            Email = email;
            this.photo = photo;
            ProviderId = providerId;
        }

        internal bool SameAs(FirebaseUser other)
        {
            return UserId == other.UserId && DisplayName == other.DisplayName && Email == other.Email
                && photo == other.photo && ProviderId == other.ProviderId;
        }
    }
}
