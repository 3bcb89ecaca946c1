// Replacement for the Firebase Realtime Database client: the database object that hands out
// references into the local JSON tree.
namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        private FirebaseDatabase()
        {
        }

        /// <summary>A reference to the node at path ('/'-separated, empty segments ignored).</summary>
        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(Tree.Split(path));
        }
    }
}
