// Replacement for Firebase's editor helper: setting the database URL does nothing here, the
// database is always the local file (see FirebaseApp.Options.DatabaseUrl).
using System;

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, Uri url)
        {
        }
    }
}
