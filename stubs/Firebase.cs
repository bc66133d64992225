// Stand-in for Firebase (namespaces Firebase, Firebase.Database, Firebase.Unity.Editor): the
// realtime database is a local JSON file named by the setting FIREBASE_DB (FirebaseDatabase.file).
// GetValueAsync answers a node's value, objects as Dictionary<string, object>; ValueChanged fires
// in the next frame with the current value, and again whenever the file changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public class AppOptions
    {
        public string DatabaseUrl;
    }

    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        public AppOptions Options { get; } = new AppOptions();

        /// <summary>
        /// Always answers Available at once, whereas Firebase actually checks and, on Android, may
        /// try to fix missing Google Play services first.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) => app.Options.DatabaseUrl = databaseUrl;
    }
}

namespace Firebase.Database
{
    public class DatabaseError
    {
        public string Message;
    }

    public class DataSnapshot
    {
        public object Value { get; internal set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public DatabaseError DatabaseError { get; internal set; }
        public DataSnapshot Snapshot { get; internal set; }
    }

    public class FirebaseDatabase
    {
        public static string file = Environment.GetEnvironmentVariable("FIREBASE_DB") ?? "stubs/firebase.json";
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference GetReference(string path) => new DatabaseReference(path);

        internal static object Read(string path)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var node = doc.RootElement;
            foreach (var key in path.Split('/'))
            {
                // A missing key throws here, so GetValueAsync faults and ValueChanged reports a
                // DatabaseError, whereas Firebase gives a snapshot whose Value is null.
                node = node.GetProperty(key);
            }
            return Convert(node);
        }

        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out var l) ? l : (object)e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }

    public class DatabaseReference
    {
        readonly string path;

        internal DatabaseReference(string path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString) => new DatabaseReference(path + "/" + pathString);

        public Task<DataSnapshot> GetValueAsync() => Task.Run(() => new DataSnapshot { Value = FirebaseDatabase.Read(path) });

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                DateTime seen = default;
                Engine.hooks.Add(() =>
                {
                    var changed = File.Exists(FirebaseDatabase.file) ? File.GetLastWriteTimeUtc(FirebaseDatabase.file) : DateTime.MinValue;
                    if (changed != seen)
                    {
                        seen = changed;
                        value(this, Snapshot());
                    }
                });
            }
            // Removing a handler does nothing in this stub, so it keeps firing, unlike Firebase,
            // where removal stops the events.
            remove { }
        }

        ValueChangedEventArgs Snapshot()
        {
            try
            {
                return new ValueChangedEventArgs { Snapshot = new DataSnapshot { Value = FirebaseDatabase.Read(path) } };
            }
            catch (Exception e)
            {
                return new ValueChangedEventArgs { DatabaseError = new DatabaseError { Message = e.Message } };
            }
        }
    }
}
