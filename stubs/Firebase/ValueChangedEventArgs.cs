// Replacement for the Firebase Realtime Database client's event arguments: the node's snapshot
// at the time of the change; DatabaseError is always null here (the local tree cannot fail).
using System;

namespace Firebase.Database
{
    public sealed class ValueChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot { get; }
        public DatabaseError DatabaseError { get; }

        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }
    }

    public sealed class DatabaseError
    {
        public string Message { get; }
    }
}
