// Replacement for the Firebase Realtime Database client: the one in-memory JSON tree, its file
// and its listeners. The working file is GAME_DB (default database.json in the current directory);
// when it is missing, the seed database.json of the data folder is copied to it first (the seed
// is never written). Every change saves the whole tree. One lock guards everything.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Firebase.Database
{
    internal static class Store
    {
        private sealed class Listener
        {
            internal Query Query;
            internal EventHandler<ValueChangedEventArgs> Handler;
            internal object LastPosted;
            internal volatile bool Active;
        }

        private static readonly object gate = new object();
        private static readonly List<Listener> listeners = new List<Listener>();
        private static string file;
        private static object root;

        /// <summary>Full path of the working database file.</summary>
        internal static string FilePath
        {
            get
            {
                lock (gate)
                {
                    if (file != null) return file;
                    string name = Environment.GetEnvironmentVariable("GAME_DB");
                    return Path.GetFullPath(string.IsNullOrEmpty(name) ? "database.json" : name);
                }
            }
        }

        /// <summary>
        /// Reads come straight from the in-memory tree, so the task from GetValueAsync is already
        /// complete; the Firebase client may instead wait for the server before completing it.
        /// </summary>
        internal static object Read(string[] path)
        {
            lock (gate)
            {
                Load();
                return Tree.Get(root, path);
            }
        }

        internal static void Write(string[] path, object node)
        {
            lock (gate)
            {
                Load();
                if (Tree.DeepEquals(Tree.Get(root, path), node)) return;
                root = Tree.Set(root, path, 0, node);
                Save();
                foreach (Listener listener in listeners)
                {
                    if (Tree.IsPrefix(listener.Query.path, path) || Tree.IsPrefix(path, listener.Query.path))
                    {
                        PostIfChanged(listener);
                    }
                }
            }
        }

        /// <summary>Runs the handler once, inside the lock, on the current value.</summary>
        internal static DataSnapshot Transaction(string[] path, Func<MutableData, TransactionResult> handler)
        {
            lock (gate)
            {
                Load();
                var data = new MutableData(Tree.Get(root, path));
                // The handler runs exactly once, on the stored value, and nothing is retried; the
                // Firebase client may call it several times, first with a locally cached value
                // that can be null, and reruns it when the server value differs.
                TransactionResult result = handler(data);
                if (result != null && result.success) Write(path, result.data.node);
                return new DataSnapshot(Tree.KeyOf(path), Tree.Get(root, path), null);
            }
        }

        internal static void Subscribe(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            if (handler == null) return;
            lock (gate)
            {
                Load();
                var listener = new Listener { Query = query, Handler = handler, Active = true };
                listeners.Add(listener);
                listener.LastPosted = Tree.Get(root, query.path);
                Post(listener);
            }
        }

        internal static void Unsubscribe(Query query, EventHandler<ValueChangedEventArgs> handler)
        {
            lock (gate)
            {
                for (int i = 0; i < listeners.Count; i++)
                {
                    Listener listener = listeners[i];
                    if (listener.Query.SameAs(query) && listener.Handler == handler)
                    {
                        listener.Active = false;
                        listeners.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        private static void PostIfChanged(Listener listener)
        {
            object node = Tree.Get(root, listener.Query.path);
            if (Tree.DeepEquals(node, listener.LastPosted)) return;
            listener.LastPosted = node;
            Post(listener);
        }

        /// <summary>Queues the event with the value as it is now; it runs on the player loop.</summary>
        private static void Post(Listener listener)
        {
            Query query = listener.Query;
            var args = new ValueChangedEventArgs(new DataSnapshot(Tree.KeyOf(query.path), listener.LastPosted, query.orderBy));
            MainThread.Post(() =>
            {
                if (listener.Active) listener.Handler(query, args);
            });
        }

        private static void Load()
        {
            if (file != null) return;
            string path = FilePath;
            if (!File.Exists(path))
            {
                string seed = FindSeed();
                if (seed != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.Copy(seed, path);
                }
            }
            string text = File.Exists(path) ? File.ReadAllText(path) : "";
            root = string.IsNullOrWhiteSpace(text) ? null : Tree.FromJson(text);
            file = path;
        }

        private static void Save()
        {
            string text = root == null ? "{}" : Tree.ToJson(root, true);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string temp = file + ".tmp";
            File.WriteAllText(temp, text, new UTF8Encoding(false));
            File.Move(temp, file, true);
        }

        /// <summary>database.json in the data folder (see Host.DataFolder); null when there is none.</summary>
        private static string FindSeed()
        {
            string seed;
            try
            {
                seed = Path.Combine(Stubs.Host.DataFolder(), "database.json");
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            return File.Exists(seed) ? seed : null;
        }
    }
}
