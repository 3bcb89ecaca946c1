// Replacement for the Firebase Realtime Database client's DataSnapshot: an unchanging view of one
// node of the local tree, with values as Firebase gives them (long, double, string, bool,
// Dictionary<string, object>, List<object> for array-like nodes).
using System.Collections.Generic;

namespace Firebase.Database
{
    public sealed class DataSnapshot
    {
        private readonly string key;
        private readonly object node;
        private readonly string[] orderBy;

        internal DataSnapshot(string key, object node, string[] orderBy)
        {
            this.key = key;
            this.node = node;
            this.orderBy = orderBy;
        }

        /// <summary>The last path segment; null for the root.</summary>
        public string Key
        {
            get { return key; }
        }

        /// <summary>A fresh copy of the value each time; null when the node is missing.</summary>
        public object Value
        {
            get { return Tree.ToValue(node); }
        }

        public bool Exists
        {
            get { return node != null; }
        }

        public bool HasChildren
        {
            get { return node is Dictionary<string, object>; }
        }

        public long ChildrenCount
        {
            get { return Tree.Count(node); }
        }

        /// <summary>By key, or by the ordering child when the snapshot came from OrderByChild.</summary>
        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                var result = new List<DataSnapshot>();
                var dict = node as Dictionary<string, object>;
                if (dict == null) return result;
                foreach (string childKey in Tree.SortedKeys(dict, orderBy))
                {
                    result.Add(new DataSnapshot(childKey, dict[childKey], null));
                }
                return result;
            }
        }

        /// <summary>The node at the relative path; a snapshot that does not exist when missing.</summary>
        public DataSnapshot Child(string path)
        {
            string[] segments = Tree.Split(path);
            string childKey = segments.Length == 0 ? key : Tree.KeyOf(segments);
            return new DataSnapshot(childKey, Tree.Get(node, segments), null);
        }

        /// <summary>The value as JSON; null when the node is missing.</summary>
        public string GetRawJsonValue()
        {
            return node == null ? null : Tree.ToJson(node, false);
        }

        public override string ToString()
        {
            return "DataSnapshot { key = " + key + ", value = " + (GetRawJsonValue() ?? "null") + " }";
        }
    }
}
