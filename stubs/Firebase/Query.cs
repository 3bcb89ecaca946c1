// Replacement for the Firebase Realtime Database client's Query: a node of the local tree, maybe
// with its children ordered by one child's value. Reads complete at once; ValueChanged events are
// queued to the player loop (see Store).
using System;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class Query
    {
        internal readonly string[] path;
        internal readonly string[] orderBy;

        internal Query(string[] path, string[] orderBy)
        {
            this.path = path;
            this.orderBy = orderBy;
        }

        /// <summary>Fires once after subscribing, then after every change of this node's value.</summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { Store.Subscribe(this, value); }
            remove { Store.Unsubscribe(this, value); }
        }

        /// <summary>Children ordered by the value at the child path childPath, ties by key.</summary>
        public Query OrderByChild(string childPath)
        {
            return new Query(path, Tree.Split(childPath));
        }

        /// <summary>A completed task with the node's value now.</summary>
        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(new DataSnapshot(Tree.KeyOf(path), Store.Read(path), orderBy));
        }

        internal bool SameAs(Query other)
        {
            return string.Join("/", path) == string.Join("/", other.path)
                && (orderBy == null) == (other.orderBy == null)
                && (orderBy == null || string.Join("/", orderBy) == string.Join("/", other.orderBy));
        }
    }
}
