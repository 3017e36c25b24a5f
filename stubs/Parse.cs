// Stands in for the Parse SDK for Unity with its backend in memory: rows per class, queries computed over them,
// cloud functions from GameServer.cs's table. Tasks complete on the thread pool as the SDK's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Parse
{
    public class ParseClassNameAttribute : Attribute
    {
        internal readonly string ClassName;
        public ParseClassNameAttribute(string className) => ClassName = className;
    }

    // A reference to another object as the backend stores it.
    public class ParsePointer
    {
        internal readonly string ClassName;
        public readonly string ObjectId;
        internal ParsePointer(string className, string objectId) { ClassName = className; ObjectId = objectId; }
    }

    internal delegate object CloudFunction(IDictionary<string, object> parameters, string userId);

    public class ParseObject
    {
        internal readonly Row data_ = new Row();
        // The keys set since the last save or fetch: all a save of a stored object sends.
        internal readonly HashSet<string> dirty_ = new HashSet<string>();
        internal bool fetched_ = true;

        internal ParseObject(string className) => ClassName = className;
        protected ParseObject() => ClassName = ParseServer.ClassNameOf(GetType());

        internal string ClassName { get; }
        public string ObjectId { get; set; }

        public object this[string key]
        {
            get { lock (data_) return Available()[key]; }
            set { lock (data_) { data_[key] = value; dirty_.Add(key); } }
        }

        public T Get<T>(string key) => To<T>(this[key]);

        public bool TryGetValue<T>(string key, out T value)
        {
            object v;
            lock (data_) Available().TryGetValue(key, out v);
            value = To<T>(v);
            return v != null;
        }

        public Task SaveAsync() => ParseServer.Run("save", () => ParseServer.Save(this));
        public static ParseQuery<T> GetQuery<T>() where T : ParseObject => new ParseQuery<T>(ParseServer.ClassNameOf(typeof(T)));

        Row Available() => fetched_ ? data_ : throw new InvalidOperationException("The object has no data: fetch or include it.");
        static T To<T>(object v) => v == null ? default(T) : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
    }

    public static class ParseExtensions
    {
        public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject => ParseServer.Run("fetch", () => ParseServer.Fetch(obj));
    }

    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        // Kept, as the SDK keeps it, until the app's data is wiped.
        public static ParseUser CurrentUser => ParseServer.currentUser_;
        public Task SignUpAsync() => ParseServer.Run("signUp", () => ParseServer.currentUser_ = ParseServer.Save(this));
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters) => ParseServer.Run(name, () =>
            GameServer.functions.TryGetValue(name, out var f) ? (T)f(parameters ?? new Row(), ParseServer.currentUser_?.ObjectId) : throw new Exception("No function " + name));
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string class_;
        readonly List<Func<Row, bool>> conditions_ = new List<Func<Row, bool>>();
        readonly List<string> includes_ = new List<string>();
        string order_;
        int limit_ = 100;

        internal ParseQuery(string className) => class_ = className;
        public ParseQuery<T> WhereEqualTo(string key, object value) => Where(key, v => ParseServer.Same(v, value));

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            List<object> list = values.Cast<object>().ToList();
            return Where(key, v => list.Any(x => ParseServer.Same(v, x)));
        }

        public ParseQuery<T> Include(string key) { includes_.Add(key); return this; }
        public ParseQuery<T> OrderByDescending(string key) { order_ = key; return this; }
        public ParseQuery<T> Limit(int count) { limit_ = count; return this; }
        public Task<IEnumerable<T>> FindAsync() => ParseServer.Run("find", Find);
        public Task<T> FirstOrDefaultAsync() => ParseServer.Run("find", () => Find().FirstOrDefault());

        ParseQuery<T> Where(string key, Func<object, bool> test)
        {
            conditions_.Add(row => row.ContainsKey(key) && test(row[key]));
            return this;
        }

        IEnumerable<T> Find()
        {
            var rows = ParseServer.Table(class_).Where(r => conditions_.All(c => c(r.Value)));
            if (order_ != null) rows = rows.OrderByDescending(r => r.Value.ContainsKey(order_) ? ParseServer.Norm(r.Value[order_]) : null);
            return rows.Take(limit_).Select(r => (T)ParseServer.Load(class_, r.Key, includes_)).ToList();
        }
    }

    // The backend, with the stand-in-only hooks that GameServer.cs, the host and tests use.
    public static class ParseServer
    {
        static readonly object gate_ = new object();
        static readonly Dictionary<string, Dictionary<string, Row>> tables_ = new Dictionary<string, Dictionary<string, Row>>();
        static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();
        static int lastId_;
        internal static ParseUser currentUser_;

        // Operations that fail as if the network were down: "save", "fetch", "find", "signUp" or a cloud function's name.
        static readonly HashSet<string> failing_ = new HashSet<string>();

        static ParseServer() => EngineHost.onReset += () => { lock (gate_) { tables_.Clear(); failing_.Clear(); currentUser_ = null; } };

        public static void Fail(string operation, bool down = true) => Locked(() => down ? failing_.Add(operation) : failing_.Remove(operation));

        // Runs work on the rows under the lock the backend's operations hold.
        public static T Locked<T>(Func<T> work) { lock (gate_) return work(); }

        internal static Task<T> Run<T>(string operation, Func<T> work) => Task.Run(() =>
            Locked(() => failing_.Contains(operation) ? throw new Exception(operation + ": the network is down") : work()));

        // The rows of a class: object id → fields (references held as ParsePointer); use it within Locked.
        public static Dictionary<string, Row> Table(string className) =>
            tables_.TryGetValue(className, out var table) ? table : tables_[className] = new Dictionary<string, Row>();

        // Stores a new row with its createdAt and gives its object id.
        internal static string Insert(string className, Row row) => Locked(() =>
        {
            string id = "o" + (++lastId_).ToString("x7");
            row["createdAt"] = DateTime.UtcNow;
            Table(className)[id] = row;
            return id;
        });

        // A new object sends all its keys, a stored one only those set since; objects it refers to that were never
        // saved are saved first.
        internal static T Save<T>(T obj) where T : ParseObject
        {
            lock (obj.data_)
            {
                Row row = obj.data_.Where(kv => obj.ObjectId == null || obj.dirty_.Contains(kv.Key))
                    .ToDictionary(kv => kv.Key, kv => kv.Value is ParseObject o ? new ParsePointer(o.ClassName, (o.ObjectId == null ? Save(o) : o).ObjectId) : kv.Value);
                if (obj.ObjectId == null) obj.data_["createdAt"] = Table(obj.ClassName)[obj.ObjectId = Insert(obj.ClassName, row)]["createdAt"];
                else if (Table(obj.ClassName).TryGetValue(obj.ObjectId, out Row stored)) foreach (var kv in row) stored[kv.Key] = kv.Value;
                else throw new Exception("Object not found.");
                obj.dirty_.Clear();
            }
            return obj;
        }

        internal static T Fetch<T>(T obj) where T : ParseObject =>
            obj.ObjectId != null && Table(obj.ClassName).TryGetValue(obj.ObjectId, out Row row) ? Fill(obj, row, new string[0]) : throw new Exception("Object not found.");

        // An object for a row; with includes null only its pointer, without data, as an unincluded reference is.
        internal static ParseObject Load(string className, string id, IList<string> includes)
        {
            ParseObject obj = Create(className);
            obj.ObjectId = id;
            obj.fetched_ = false;
            return includes != null && Table(className).TryGetValue(id, out Row row) ? Fill(obj, row, includes) : obj;
        }

        static T Fill<T>(T obj, Row row, IList<string> includes) where T : ParseObject
        {
            lock (obj.data_)
            {
                obj.data_.Clear();
                obj.dirty_.Clear();
                foreach (var kv in row) obj.data_[kv.Key] = kv.Value is ParsePointer p ? Load(p.ClassName, p.ObjectId, includes.Contains(kv.Key) ? new string[0] : null) : kv.Value;
                obj.fetched_ = true;
            }
            return obj;
        }

        internal static bool Same(object a, object b) => Equals(Norm(a), Norm(b));

        // The comparable form of a value: references by class and id, numbers as double.
        internal static object Norm(object v) => v is ParsePointer p ? p.ClassName + ":" + p.ObjectId
            : v is ParseObject o && o.ObjectId != null ? o.ClassName + ":" + o.ObjectId : v is int || v is long || v is float ? Convert.ToDouble(v) : v;

        internal static string ClassNameOf(Type type) => type.GetCustomAttribute<ParseClassNameAttribute>().ClassName;

        // An instance of the most derived subclass registered for a class name, else a plain ParseObject.
        static ParseObject Create(string className)
        {
            lock (types_)
            {
                if (types_.Count == 0)
                {
                    string sdk = typeof(ParseObject).Assembly.GetName().Name;
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == sdk || a.GetReferencedAssemblies().Any(n => n.Name == sdk));
                    foreach (Type t in assemblies.SelectMany(a => a.GetTypes()))
                    {
                        var a = t.GetCustomAttribute<ParseClassNameAttribute>(false);
                        if (a != null && (!types_.TryGetValue(a.ClassName, out Type old) || old.IsAssignableFrom(t))) types_[a.ClassName] = t;
                    }
                }
                return types_.TryGetValue(className, out Type type) ? (ParseObject)Activator.CreateInstance(type, true) : new ParseObject(className);
            }
        }
    }
}
