// Replacement for the Firebase app object: only its options, whose DatabaseUrl names the local
// database file that stands in for the Realtime Database.
using System;
using Firebase.Database;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public AppOptions Options { get; } = new AppOptions();

        private FirebaseApp()
        {
        }
    }

    public sealed class AppOptions
    {
        /// <summary>A file: Uri of the working database file (GAME_DB).</summary>
        public Uri DatabaseUrl
        {
            get { return new Uri(Store.FilePath); }
        }

        internal AppOptions()
        {
        }
    }
}
