// Stand-in for the Firebase Unity SDK (App, Auth, Database, Unity.Editor): a local backend instead of Google's servers.
// The database is a plain JSON tree in <DataFolder>/database.json, the accounts (password hashes) are in
// <DataFolder>/accounts.json; both are read again when the data folder or the file changes. Tasks complete at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class AppOptions
    {
        public string ApiKey { get; set; }
        public string AppId { get; set; }
        public string ProjectId { get; set; }
    }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        /// <summary>
        /// Both checks always report Available without examining anything, unlike the SDK, which on
        /// Android can report missing, disabled or outdated Google Play services.
        /// </summary>
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }

    // The two files of the local backend; a new data folder (a new run of the host or a test) starts afresh.
    internal static class Backend
    {
        static string folder;
        static Backend() { Engine.Resetting += () => folder = null; }
        static readonly Dictionary<string, DateTime> stamps = new Dictionary<string, DateTime>();
        static readonly Dictionary<string, JObject> files = new Dictionary<string, JObject>();

        internal static JObject Get(string name)
        {
            if (folder != Engine.DataFolder)
            {
                folder = Engine.DataFolder;
                files.Clear();
                FirebaseDatabase.Listeners.Clear();
                Auth.FirebaseAuth.Instance.CurrentUser = null;
            }
            string path = Path.Combine(folder, name);
            DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (!files.ContainsKey(name) || stamps[name] != stamp)
            {
                string text = stamp == DateTime.MinValue ? "" : File.ReadAllText(path);
                files[name] = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                stamps[name] = stamp;
            }
            return files[name];
        }

        internal static void Set(string name, JObject content)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content.ToString(Formatting.Indented));
            files[name] = content;
            stamps[name] = File.GetLastWriteTimeUtc(path);
        }

        // Runs a callback after the current game code, on the engine's scheduler, as the SDK calls back later.
        internal static void Later(Action a)
        {
            Task.Factory.StartNew(a, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        /// <summary>
        /// The URL is ignored here, unlike the SDK, which points the editor's database client at
        /// that address; reads and writes here always go to the local database.json.
        /// </summary>
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { }
    }
}

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        internal sealed class Listener { internal Query Query; internal EventHandler<ValueChangedEventArgs> Handler; internal string Last; }

        internal static readonly List<Listener> Listeners = new List<Listener>();
        static readonly FirebaseDatabase instance = new FirebaseDatabase();
        const string FileName = "database.json";
        const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static readonly System.Random random = new System.Random();
        static readonly int[] pushTail = new int[12];
        static long lastPushTime;

        public static FirebaseDatabase DefaultInstance { get { Backend.Get(FileName); return instance; } }

        public DatabaseReference GetReference(string path) { return new DatabaseReference(Split(path)); }

        internal static JToken Root { get { return Backend.Get(FileName); } }

        internal static string[] Split(string path) { return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }

        internal static JToken Walk(JToken t, IEnumerable<string> path)
        {
            foreach (var s in path)
                t = (t as JObject)?[s];
            return t;
        }

        // Applies writes (a null value deletes), drops emptied objects, saves the file and tells the listeners.
        internal static void Write(IEnumerable<KeyValuePair<string[], JToken>> writes)
        {
            JToken root = Root;
            foreach (var w in writes)
                root = Put(root, w.Key, 0, w.Value);
            Backend.Set(FileName, root as JObject ?? new JObject());
            foreach (var l in Listeners.ToArray())
            {
                var snap = l.Query.Snapshot();
                string json = snap.GetRawJsonValue();
                if (json != l.Last)
                {
                    l.Last = json;
                    Fire(l, snap);
                }
            }
        }

        static JToken Put(JToken node, string[] path, int i, JToken value)
        {
            if (i == path.Length)
                return value;
            var o = node as JObject ?? new JObject();
            var child = Put(o[path[i]], path, i + 1, value);
            if (child == null)
                o.Remove(path[i]);
            else if (!ReferenceEquals(o[path[i]], child))
                o[path[i]] = child;
            return o.Count == 0 ? null : o;
        }

        internal static void Fire(Listener l, DataSnapshot snap)
        {
            Backend.Later(() => {
                if (Listeners.Contains(l))
                    l.Handler(l.Query, new ValueChangedEventArgs(snap));
            });
        }

        // Values as the SDK gives them: whole numbers long, other numbers double, objects Dictionary<string, object>.
        internal static object ToValue(JToken t)
        {
            switch (t == null ? JTokenType.Null : t.Type)
            {
                case JTokenType.Null: return null;
                case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JTokenType.Integer: return (long)t;
                case JTokenType.Float:
                    double d = (double)t;
                    return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d;
                case JTokenType.Boolean: return (bool)t;
                default: return (string)t;
            }
        }

        internal static JToken ToToken(object v)
        {
            if (v == null)
                return null;
            if (v is IDictionary<string, object> dict)
            {
                var o = new JObject();
                foreach (var kv in dict)
                {
                    var c = ToToken(kv.Value);
                    if (c != null)
                        o[kv.Key] = c;
                }
                return o.Count == 0 ? null : o;
            }
            if (v is float || v is double || v is decimal)
            {
                double d = Convert.ToDouble(v);
                return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? new JValue((long)d) : new JValue(d);
            }
            return JToken.FromObject(v);
        }

        // Firebase's key order: keys that are 32-bit integers first, by value; then the rest as strings.
        internal static int CompareKeys(string a, string b)
        {
            bool ia = IsIntKey(a, out int x), ib = IsIntKey(b, out int y);
            if (ia && ib)
                return x.CompareTo(y);
            if (ia != ib)
                return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        static bool IsIntKey(string k, out int v)
        {
            return int.TryParse(k, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out v)
                && v.ToString(CultureInfo.InvariantCulture) == k;
        }

        // Firebase's order of child values: null, false, true, numbers, strings, objects.
        internal static int CompareValues(JToken a, JToken b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb)
                return ra.CompareTo(rb);
            if (ra == 3)
                return ((double)a).CompareTo((double)b);
            if (ra == 4)
                return string.CompareOrdinal((string)a, (string)b);
            return 0;
        }

        static int Rank(JToken v)
        {
            switch (v == null ? JTokenType.Null : v.Type)
            {
                case JTokenType.Null: return 0;
                case JTokenType.Boolean: return (bool)v ? 2 : 1;
                case JTokenType.Integer: case JTokenType.Float: return 3;
                case JTokenType.String: return 4;
                default: return 5;
            }
        }

        // A detached copy with children in key order, as a snapshot holds it.
        internal static JToken Sorted(JToken t)
        {
            if (!(t is JObject o))
                return t?.DeepClone();
            var copy = new JObject();
            foreach (var p in o.Properties().OrderBy(p => p.Name, Comparer<string>.Create(CompareKeys)))
                copy[p.Name] = Sorted(p.Value);
            return copy;
        }

        // Push ids: 8 characters of the time in milliseconds, then 12 random ones, incremented within one millisecond.
        internal static string PushKey()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (now != lastPushTime)
            {
                for (int i = 0; i < 12; i++)
                    pushTail[i] = random.Next(64);
            }
            else
            {
                int i = 11;
                while (pushTail[i] == 63)
                    pushTail[i--] = 0;
                pushTail[i]++;
            }
            lastPushTime = now;
            var c = new char[20];
            for (int i = 7; i >= 0; i--, now /= 64)
                c[i] = PushChars[(int)(now % 64)];
            for (int i = 0; i < 12; i++)
                c[8 + i] = PushChars[pushTail[i]];
            return new string(c);
        }
    }

    public class Query
    {
        internal readonly string[] path;
        string[] orderBy;
        JToken start, equal;
        string startKey, equalKey;
        int limit;

        internal Query(string[] path) { this.path = path; }

        Query With(Action<Query> change)
        {
            var q = new Query(path) { orderBy = orderBy, start = start, equal = equal, startKey = startKey, equalKey = equalKey, limit = limit };
            change(q);
            return q;
        }

        public Query OrderByChild(string child) { return With(q => q.orderBy = FirebaseDatabase.Split(child)); }
        public Query StartAt(double value, string key) { return With(q => { q.start = new JValue(value); q.startKey = key; }); }
        public Query EqualTo(string value, string key) { return With(q => { q.equal = new JValue(value); q.equalKey = key; }); }
        public Query LimitToFirst(int limit) { return With(q => q.limit = limit); }

        public Task<DataSnapshot> GetValueAsync() { return Task.FromResult(Snapshot()); }

        // Fires (queued) at once with the current value, then after each write that changes this query's value.
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                var snap = Snapshot();
                var l = new FirebaseDatabase.Listener { Query = this, Handler = value, Last = snap.GetRawJsonValue() };
                FirebaseDatabase.Listeners.Add(l);
                FirebaseDatabase.Fire(l, snap);
            }
            remove
            {
                int i = FirebaseDatabase.Listeners.FindIndex(l => l.Query == this && l.Handler == value);
                if (i >= 0)
                    FirebaseDatabase.Listeners.RemoveAt(i);
            }
        }

        internal JToken Node() { return FirebaseDatabase.Walk(FirebaseDatabase.Root, path); }

        internal DataSnapshot Snapshot()
        {
            JToken node = Node();
            if (orderBy == null && start == null && equal == null && limit == 0)
                return new DataSnapshot(path, FirebaseDatabase.Sorted(node));
            // Without OrderByChild the order is by priority, which this backend never sets (null for every child).
            Func<JProperty, JToken> value = p => orderBy == null ? null : FirebaseDatabase.Walk(p.Value, orderBy);
            IEnumerable<JProperty> children = (node as JObject)?.Properties() ?? Enumerable.Empty<JProperty>();
            children = children.OrderBy(p => p, Comparer<JProperty>.Create((a, b) => {
                int c = FirebaseDatabase.CompareValues(value(a), value(b));
                return c != 0 ? c : FirebaseDatabase.CompareKeys(a.Name, b.Name);
            }));
            if (start != null)
                children = children.Where(p => {
                    int c = FirebaseDatabase.CompareValues(value(p), start);
                    return c > 0 || c == 0 && (startKey == null || FirebaseDatabase.CompareKeys(p.Name, startKey) >= 0);
                });
            if (equal != null)
                children = children.Where(p => FirebaseDatabase.CompareValues(value(p), equal) == 0 && (equalKey == null || p.Name == equalKey));
            if (limit > 0)
                children = children.Take(limit);
            var result = new JObject();
            foreach (var p in children.ToList())
                result[p.Name] = FirebaseDatabase.Sorted(p.Value);
            return new DataSnapshot(path, result.Count == 0 ? null : result);
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        public DatabaseReference Parent { get { return path.Length == 0 ? null : new DatabaseReference(path.Take(path.Length - 1).ToArray()); } }

        public DatabaseReference Child(string pathString) { return new DatabaseReference(path.Concat(FirebaseDatabase.Split(pathString)).ToArray()); }

        public DatabaseReference Push() { return Child(FirebaseDatabase.PushKey()); }

        public Task SetValueAsync(object value)
        {
            FirebaseDatabase.Write(new[] { new KeyValuePair<string[], JToken>(path, FirebaseDatabase.ToToken(value)) });
            return Task.CompletedTask;
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            FirebaseDatabase.Write(update.Select(kv => new KeyValuePair<string[], JToken>(
                path.Concat(FirebaseDatabase.Split(kv.Key)).ToArray(), FirebaseDatabase.ToToken(kv.Value))).ToList());
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler runs once against the stored value, and its result is written at once,
        /// unlike the SDK, which may call the handler several times (first with cached or null
        /// data) until the server accepts the commit.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            var data = new MutableData { Value = FirebaseDatabase.ToValue(Node()) };
            if (transaction(data) != null)
                FirebaseDatabase.Write(new[] { new KeyValuePair<string[], JToken>(path, FirebaseDatabase.ToToken(data.Value)) });
            return Task.FromResult(Snapshot());
        }
    }

    public class DataSnapshot
    {
        readonly string[] path;
        readonly JToken token;

        internal DataSnapshot(string[] path, JToken token)
        {
            this.path = path;
            this.token = token;
        }

        public bool Exists { get { return token != null; } }
        public object Value { get { return FirebaseDatabase.ToValue(token); } }
        public string Key { get { return path.Length == 0 ? null : path[path.Length - 1]; } }
        public long ChildrenCount { get { return (token as JObject)?.Count ?? 0; } }
        public DatabaseReference Reference { get { return new DatabaseReference(path); } }
        public string GetRawJsonValue() { return token?.ToString(Formatting.None); }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                return (token as JObject)?.Properties().Select(p => new DataSnapshot(path.Append(p.Name).ToArray(), p.Value))
                    ?? Enumerable.Empty<DataSnapshot>();
            }
        }

        public DataSnapshot Child(string pathString)
        {
            var sub = FirebaseDatabase.Split(pathString);
            return new DataSnapshot(path.Concat(sub).ToArray(), FirebaseDatabase.Walk(token, sub));
        }
    }

    public class MutableData
    {
        public object Value { get; set; }
    }

    public class TransactionResult
    {
        /// <summary>
        /// The argument is ignored and a bare result is returned, so RunTransaction commits
        /// whatever the handler left in the MutableData it was given. The SDK instead commits the
        /// data passed to Success.
        /// </summary>
        public static TransactionResult Success(MutableData data) { return new TransactionResult(); }
    }

    public class DatabaseError { }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }
        public DataSnapshot Snapshot { get; }
        /// <summary>
        /// Always null, so a listener here never learns of a cancelled or refused read. The SDK
        /// puts the server's error here when it denies or cancels the listener.
        /// </summary>
        public DatabaseError DatabaseError { get { return null; } }
    }
}

namespace Firebase.Auth
{
    // The codes of the real SDK for the errors this backend reports.
    public enum AuthError
    {
        OperationNotAllowed = 7, EmailAlreadyInUse = 8, InvalidEmail = 11, WrongPassword = 12, UserNotFound = 14,
        WeakPassword = 23, MissingEmail = 37, MissingPassword = 38
    }

    public interface IUserInfo
    {
        string DisplayName { get; }
        string Email { get; }
        Uri PhotoUrl { get; }
        string ProviderId { get; }
        string UserId { get; }
    }

    public sealed class UserProfile
    {
        public string DisplayName { get; set; }
        public Uri PhotoUrl { get; set; }
    }

    public sealed class Credential
    {
        internal string Email, Password;
    }

    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password) { return new Credential { Email = email, Password = password }; }
    }

    sealed class PasswordProviderInfo : IUserInfo
    {
        internal PasswordProviderInfo(FirebaseUser user) { DisplayName = user.DisplayName; Email = user.Email; PhotoUrl = user.PhotoUrl; }
        public string DisplayName { get; }
        public string Email { get; }
        public Uri PhotoUrl { get; }
        public string ProviderId { get { return "password"; } }
        public string UserId { get { return Email; } }
    }

    public sealed class FirebaseUser : IUserInfo
    {
        public string UserId { get; internal set; }
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
        public Uri PhotoUrl { get; internal set; }
        public bool IsAnonymous { get; internal set; }
        public bool IsEmailVerified { get; internal set; }
        public string ProviderId { get { return "firebase"; } }
        public IEnumerable<IUserInfo> ProviderData { get { return IsAnonymous ? new IUserInfo[0] : new IUserInfo[] { new PasswordProviderInfo(this) }; } }

        /// <summary>
        /// Returns a plain string built from the uid, unlike the SDK, which gives a signed ID token
        /// (a JWT) that a server can verify.
        /// </summary>
        public Task<string> TokenAsync(bool forceRefresh) { return Task.FromResult("local-token-" + UserId); }

        public Task ReloadAsync()
        {
            var account = FirebaseAuth.Account(Email);
            if (account != null)
            {
                IsEmailVerified = (bool)account["verified"];
                DisplayName = (string)account["name"];
            }
            return Task.CompletedTask;
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            DisplayName = profile.DisplayName ?? DisplayName;
            PhotoUrl = profile.PhotoUrl ?? PhotoUrl;
            FirebaseAuth.Change(Email, a => a["name"] = DisplayName);
            return Task.CompletedTask;
        }

        // No mail leaves this machine: sending the verification mail marks the account verified.
        public Task SendEmailVerificationAsync()
        {
            FirebaseAuth.Change(Email, a => a["verified"] = true);
            Engine.Print("[auth] verification mail sent to " + Email);
            return Task.CompletedTask;
        }

        // The signed-in anonymous user becomes the email account of the credential (unverified), keeping its uid.
        public Task<FirebaseUser> LinkWithCredentialAsync(Credential credential)
        {
            if (FirebaseAuth.Instance.CurrentUser != this)
                return FirebaseAuth.Fail(AuthError.UserNotFound, "No user is signed in.");
            if (!IsAnonymous)
                return FirebaseAuth.Fail(AuthError.OperationNotAllowed, "This user already has an email account.");
            var failed = FirebaseAuth.AddAccount(credential.Email, credential.Password, UserId);
            if (failed != null)
                return failed;
            Email = credential.Email.Trim().ToLowerInvariant();
            IsAnonymous = false;
            return Task.FromResult(this);
        }
    }

    public sealed class FirebaseAuth
    {
        const string FileName = "accounts.json";
        internal static readonly FirebaseAuth Instance = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance { get { Backend.Get(FileName); return Instance; } }

        public FirebaseUser CurrentUser { get; internal set; }

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            if (CurrentUser == null || !CurrentUser.IsAnonymous)
                CurrentUser = new FirebaseUser { UserId = NewUid(), IsAnonymous = true };
            return Task.FromResult(CurrentUser);
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return AddAccount(email, password, NewUid()) ?? SignInAsUser(email.Trim().ToLowerInvariant());
        }

        // Stores a new unverified email account under uid; a failed task when the backend refuses it, else null.
        internal static Task<FirebaseUser> AddAccount(string email, string password, string uid)
        {
            email = (email ?? "").Trim().ToLowerInvariant();
            int at = email.IndexOf('@');
            if (email == "")
                return Fail(AuthError.MissingEmail, "An email address must be provided.");
            if (string.IsNullOrEmpty(password))
                return Fail(AuthError.MissingPassword, "A password must be provided.");
            if (at <= 0 || email.LastIndexOf('.') < at + 2 || email.EndsWith("."))
                return Fail(AuthError.InvalidEmail, "The email address is badly formatted.");
            if (password.Length < 6)
                return Fail(AuthError.WeakPassword, "The password must be 6 characters long or more.");
            if (Account(email) != null)
                return Fail(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
            var accounts = Backend.Get(FileName);
            accounts[email] = new JObject { ["uid"] = uid, ["passwordHash"] = Hash(email, password), ["verified"] = false, ["name"] = null };
            Backend.Set(FileName, accounts);
            return null;
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            email = (email ?? "").Trim().ToLowerInvariant();
            var account = Account(email);
            if (account == null)
                return Fail(AuthError.UserNotFound, "There is no user record corresponding to this identifier.");
            if ((string)account["passwordHash"] != Hash(email, password ?? ""))
                return Fail(AuthError.WrongPassword, "The password is invalid or the user does not have a password.");
            return SignInAsUser(email);
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return SignInWithEmailAndPasswordAsync(credential.Email, credential.Password);
        }

        /// <summary>
        /// Only clears CurrentUser. The SDK also raises its StateChanged event on sign-out, and
        /// this stub has no such event.
        /// </summary>
        public void SignOut() { CurrentUser = null; }

        Task<FirebaseUser> SignInAsUser(string email)
        {
            var account = Account(email);
            CurrentUser = new FirebaseUser {
                UserId = (string)account["uid"], Email = email, DisplayName = (string)account["name"],
                IsEmailVerified = (bool)account["verified"]
            };
            return Task.FromResult(CurrentUser);
        }

        internal static JObject Account(string email)
        {
            return email == null ? null : Backend.Get(FileName)[email.ToLowerInvariant()] as JObject;
        }

        internal static void Change(string email, Action<JObject> change)
        {
            if (Account(email) == null)
                return;
            var accounts = Backend.Get(FileName);
            change((JObject)accounts[email.ToLowerInvariant()]);
            Backend.Set(FileName, accounts);
        }

        internal static Task<FirebaseUser> Fail(AuthError error, string message)
        {
            return Task.FromException<FirebaseUser>(new FirebaseException((int)error, message));
        }

        static string NewUid() { return Guid.NewGuid().ToString("N").Substring(0, 28); }

        static string Hash(string email, string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(email + "\n" + password)));
        }
    }
}
