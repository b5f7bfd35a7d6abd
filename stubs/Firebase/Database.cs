// Stand-in for the Firebase Realtime Database client (Firebase.Database; no Firebase here): references into the
// tree kept by FirebaseServer. Snapshots are deep copies; ValueChanged handlers run on the engine's main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference("");
        public DatabaseReference GetReference(string path) => new DatabaseReference(FirebaseServer.Join("", path));
    }

    public sealed class DatabaseReference
    {
        readonly string path;
        internal DatabaseReference(string path) => this.path = path;

        public string Key => FirebaseServer.KeyOf(path);

        public DatabaseReference Child(string pathString)
        {
            if (string.IsNullOrEmpty(pathString)) throw new ArgumentException("Child path must not be null or empty.", nameof(pathString));
            return new DatabaseReference(FirebaseServer.Join(path, pathString));
        }

        public Task<DataSnapshot> GetValueAsync() => Task.FromResult(FirebaseServer.Get(path));

        public Task SetValueAsync(object value) => Task.FromResult(FirebaseServer.Set(path, value));

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add => FirebaseServer.Listen(path, value, this);
            remove => FirebaseServer.Unlisten(path, value);
        }
    }

    public sealed class DataSnapshot
    {
        internal DataSnapshot(string key, object value) { Key = key; Value = value; }

        public string Key { get; }
        public object Value { get; } // Dictionary<string, object> for a node, long/double/bool/string for a leaf, null if missing
        public bool Exists => Value != null;

        // Firebase's key order: integer keys first (numerically), then the others (ordinal).
        public IEnumerable<DataSnapshot> Children => Value is Dictionary<string, object> d
            ? d.OrderBy(kv => int.TryParse(kv.Key, out var n) ? n : long.MaxValue).ThenBy(kv => kv.Key, StringComparer.Ordinal)
               .Select(kv => new DataSnapshot(kv.Key, kv.Value)).ToList()
            : new List<DataSnapshot>();

        public DataSnapshot Child(string path)
        {
            var p = FirebaseServer.Join("", path);
            return new DataSnapshot(FirebaseServer.KeyOf(p), FirebaseServer.Walk(Value, p));
        }

        public bool HasChild(string path) => Child(path).Exists;
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot) => Snapshot = snapshot;
        public DataSnapshot Snapshot { get; }
    }
}
