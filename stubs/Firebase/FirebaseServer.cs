// Stand-in for the Firebase servers (the stand-in's own class, not a Firebase API): accounts and the Realtime
// Database tree, kept in one JSON file ($FIREBASE_DATA_FILE, default "firebase.db.json"; seed.json next to this
// assembly when missing), saved after every change. Mails are printed to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using Node = System.Collections.Generic.Dictionary<string, object>;
using Handler = System.EventHandler<Firebase.Database.ValueChangedEventArgs>;

namespace Firebase
{
    public static class FirebaseServer
    {
        static readonly object Gate = new object();
        static readonly List<(string path, Handler handler, object sender)> Listeners = new();
        static string file;
        static Node accounts, root; // accounts: lower-case email -> { uid, hash, verified }

        // (Re)reads the file named by FIREBASE_DATA_FILE now (or the seed), drops the listeners, signs out.
        public static void Load()
        {
            lock (Gate)
            {
                var name = Environment.GetEnvironmentVariable("FIREBASE_DATA_FILE");
                file = Path.GetFullPath(string.IsNullOrEmpty(name) ? "firebase.db.json" : name);
                var source = File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, "seed.json");
                var data = FromJson(JsonNode.Parse(File.ReadAllText(source))) as Node;
                accounts = data?.GetValueOrDefault("accounts") as Node ?? new Node();
                root = data?.GetValueOrDefault("database") as Node ?? new Node();
                Listeners.Clear();
            }
            FirebaseAuth.DefaultInstance.SignOut();
        }

        // Following the verification link: true when the account exists (it is then verified).
        public static bool ConfirmEmail(string email) => Locked(() =>
        {
            if (!(accounts.GetValueOrDefault(email?.ToLowerInvariant() ?? "") is Node a)) return false;
            a["verified"] = true;
            return Save();
        });

        static T Locked<T>(Func<T> work)
        {
            lock (Gate)
            {
                if (root == null) Load();
                return work();
            }
        }

        static bool Save()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(new { accounts, database = root },
                new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            return true;
        }

        // ---- Authentication ----
        internal static FirebaseUser CreateUser(string email, string password) => Locked(() =>
        {
            Check(email);
            if ((password ?? "").Length < 6) throw new FirebaseException("The given password is invalid.");
            if (accounts.ContainsKey(email.ToLowerInvariant())) throw new FirebaseException("The email address is already in use by another account.");
            var uid = Guid.NewGuid().ToString("N").Substring(0, 28);
            accounts[email.ToLowerInvariant()] = new Node { ["uid"] = uid, ["hash"] = Hash(uid, password), ["verified"] = false };
            Save();
            return new FirebaseUser(uid, email, false);
        });

        internal static FirebaseUser SignIn(string email, string password) => Locked(() =>
        {
            var a = Account(email);
            var uid = (string)a["uid"];
            if ((string)a["hash"] != Hash(uid, password)) throw new FirebaseException("The password is invalid or the user does not have a password.");
            return new FirebaseUser(uid, email, (bool)a["verified"]);
        });

        internal static bool SendReset(string email)
        {
            Locked(() => Account(email));
            Mail(email, "Reset your password", "reset");
            return true;
        }

        internal static void Mail(string to, string subject, string action) =>
            Console.WriteLine($"[mail] To: {to} | {subject} | Link: https://auth.local/{action}?email={Uri.EscapeDataString(to)}&code={Guid.NewGuid():N}");

        static Node Account(string email) => Check(email).GetValueOrDefault(email.ToLowerInvariant()) as Node ?? throw new FirebaseException(
            "There is no user record corresponding to this identifier. The user may have been deleted.");

        static Node Check(string email) => Regex.IsMatch(email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? accounts
            : throw new FirebaseException("The email address is badly formatted.");

        static string Hash(string uid, string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(uid + ":" + password)));

        // ---- Realtime Database (paths are "a/b/c", "" for the root) ----
        internal static string Join(string path, string child) => string.Join("/", (path + "/" + child).Split('/', StringSplitOptions.RemoveEmptyEntries));
        internal static string KeyOf(string path) => path == "" ? null : path.Substring(path.LastIndexOf('/') + 1);

        internal static object Walk(object node, string path) =>
            path.Split('/', StringSplitOptions.RemoveEmptyEntries).Aggregate(node, (n, key) => (n as Node)?.GetValueOrDefault(key));

        internal static DataSnapshot Get(string path) => Locked(() => new DataSnapshot(KeyOf(path), Copy(Walk(root, path))));

        internal static bool Set(string path, object value) => Locked(() =>
        {
            // Only single leaf values are accepted here. Whole numbers are stored as long and
            // other numbers as double. Any other type throws ArgumentException, dictionaries and
            // lists included, whereas Firebase's SetValueAsync also writes a Dictionary<string,
            // object> or List<object> as a subtree.
            value = value switch
            {
                null or bool or string => value,
                int or long or short or byte or sbyte or ushort or uint => Convert.ToInt64(value),
                float or double or decimal => Convert.ToDouble(value),
                _ => throw new ArgumentException("Invalid type for a database value: " + value.GetType()),
            };
            var watching = Listeners.Where(l => Overlap(l.path, path)).Select(l => (l, before: Text(l.path))).ToList();
            if (path == "") root = new Node();
            else Put(root, path.Split('/'), 0, value);
            Save();
            foreach (var (l, before) in watching.Where(w => Text(w.l.path) != w.before)) Fire(l);
            return true;
        });

        internal static bool Listen(string path, Handler handler, object sender) => Locked(() =>
        {
            Listeners.Add((path, handler, sender));
            return Fire(Listeners[^1]);
        });

        internal static bool Unlisten(string path, Handler handler) => Locked(() =>
            Listeners.Remove(Listeners.FirstOrDefault(l => l.path == path && l.handler == handler)));

        static bool Fire((string path, Handler handler, object sender) l)
        {
            var args = new ValueChangedEventArgs(Get(l.path));
            EngineHost.Post(() => l.handler(l.sender, args));
            return true;
        }

        static bool Overlap(string a, string b) => (a + "/").StartsWith(b == "" ? "" : b + "/") || (b + "/").StartsWith(a == "" ? "" : a + "/");
        static string Text(string path) => JsonSerializer.Serialize(Walk(root, path));

        // Makes the parents (a leaf on the way becomes a node); nodes left empty are dropped, as in Firebase.
        static void Put(Node node, string[] keys, int i, object value)
        {
            if (i == keys.Length - 1)
            {
                if (value == null) node.Remove(keys[i]); else node[keys[i]] = value;
                return;
            }
            if (!(node.GetValueOrDefault(keys[i]) is Node child)) node[keys[i]] = child = new Node();
            Put(child, keys, i + 1, value);
            if (child.Count == 0) node.Remove(keys[i]);
        }

        static object Copy(object v) => v is Node n ? n.ToDictionary(kv => kv.Key, kv => Copy(kv.Value)) : v;

        static object FromJson(JsonNode j) => j is JsonObject o
            ? o.Select(kv => (kv.Key, v: FromJson(kv.Value))).Where(kv => kv.v != null).ToDictionary(kv => kv.Key, kv => kv.v) is var n && n.Count > 0 ? n : null
            : (j as JsonValue)?.GetValueKind() switch
            {
                JsonValueKind.String => j.GetValue<string>(),
                JsonValueKind.Number => j.AsValue().TryGetValue(out long l) ? (object)l : j.GetValue<double>(),
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                _ => null,
            };
    }
}
