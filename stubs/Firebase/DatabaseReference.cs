// Replacement for the Firebase Realtime Database client's DatabaseReference: writes go to the
// local tree at once (and to its file), and the returned tasks are already complete.
using System;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path, null)
        {
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(Tree.Concat(path, Tree.Split(pathString)));
        }

        /// <summary>Stores int/long/float/double/string/bool, IDictionary or IList; null deletes.</summary>
        public Task SetValueAsync(object value)
        {
            Store.Write(path, Tree.FromObject(value));
            return Task.CompletedTask;
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            Store.Write(path, Tree.FromJson(jsonValue));
            return Task.CompletedTask;
        }

        /// <summary>Runs the handler once on the current value; Success writes it back, Abort
        /// writes nothing. The task gives the node afterwards.</summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            try
            {
                return Task.FromResult(Store.Transaction(path, transaction));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }
    }
}
