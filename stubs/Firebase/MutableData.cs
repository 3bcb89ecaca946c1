// Replacement for the Firebase Realtime Database client's transaction data: MutableData holds the
// value a transaction handler reads and changes; TransactionResult says whether to write it.
namespace Firebase.Database
{
    public sealed class MutableData
    {
        internal object node;

        internal MutableData(object node)
        {
            this.node = node;
        }

        /// <summary>Reads as DataSnapshot.Value does; set takes what SetValueAsync takes.</summary>
        public object Value
        {
            get { return Tree.ToValue(node); }
            set { node = Tree.FromObject(value); }
        }

        public long ChildrenCount
        {
            get { return Tree.Count(node); }
        }
    }

    public sealed class TransactionResult
    {
        internal readonly bool success;
        internal readonly MutableData data;

        private TransactionResult(bool success, MutableData data)
        {
            this.success = success;
            this.data = data;
        }

        public static TransactionResult Success(MutableData resultData)
        {
            return new TransactionResult(resultData != null, resultData);
        }

        public static TransactionResult Abort()
        {
            return new TransactionResult(false, null);
        }
    }
}
