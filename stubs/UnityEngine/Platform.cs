// Stand-in for UnityEngine's platform services (Debug, Random, Screen, QualitySettings, Cursor, AudioListener, PlayerPrefs, JsonUtility): small, real versions for running the game's scripts on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Logging to standard error; drawing helpers do nothing.</summary>
    public static class Debug
    {
        /// <summary>
        /// Nothing here adds a stack trace or an editor console entry, both of which Unity's log
        /// has.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(Text(message));

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));

        /// <summary>Draws nothing: there is no scene view.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    /// <summary>Random numbers from one seeded generator (seed 0 until InitState).</summary>
    public static class Random
    {
        /// <summary>
        /// Every run draws the same numbers because the seed is fixed, while Unity picks a fresh
        /// seed at start-up. Even with the same seed, System.Random gives a different sequence from
        /// Unity's generator.
        /// </summary>
        static System.Random generator = new System.Random(0);

        /// <summary>Starts the sequence again from the given seed.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value => (float)(generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>An int in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            return (int)generator.NextInt64(minInclusive, maxExclusive);
        }
    }

    /// <summary>The stand-in display: a fixed list of modes, and the mode last asked for.</summary>
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            Mode(1280, 720),
            Mode(1600, 900),
            Mode(1920, 1080),
        };

        /// <summary>Called by SetResolution with (width, height, fullscreen), for the host.</summary>
        public static Action<int, int, bool> OnSetResolution;

        /// <summary>The display's modes, smallest first; never empty. A fresh copy each call.</summary>
        public static Resolution[] resolutions => (Resolution[])modes.Clone();

        public static Resolution currentResolution { get; private set; } = Mode(1920, 1080);

        public static int width => currentResolution.width;

        public static int height => currentResolution.height;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Resolution r = Mode(width, height);
            r.refreshRate = currentResolution.refreshRate;
            // The asked size becomes currentResolution, width and height at once, whatever the
            // mode. Unity makes the switch when the frame ends, and in windowed mode its
            // currentResolution keeps the desktop's mode.
            currentResolution = r;
            fullScreen = fullscreen;
            OnSetResolution?.Invoke(width, height, fullscreen);
        }

        static Resolution Mode(int w, int h)
        {
            Resolution r = default;
            r.width = w;
            r.height = h;
            r.refreshRate = 60;
            return r;
        }
    }

    public static class QualitySettings
    {
        /// <summary>Blanks to wait per frame (0 = off); kept as set.</summary>
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Cursor
    {
        /// <summary>
        /// Both values are only stored. Nothing locks, confines or hides a pointer, as Unity does.
        /// </summary>
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        public static bool visible { get; set; } = true;
    }

    public static class AudioListener
    {
        /// <summary>Master volume, 0..1; kept as set.</summary>
        public static float volume { get; set; } = 1f;
    }

    /// <summary>
    /// Int and float settings kept by key in "PlayerPrefs.txt" inside Application.persistentDataPath.
    /// The file is read on first use (and again when persistentDataPath changes) and rewritten on
    /// every Set. A missing key, or one stored with the other type, reads as the default (0).
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        const string IntTag = "int";
        const string FloatTag = "float";

        struct Entry
        {
            public bool isFloat;
            public int intValue;
            public float floatValue;
        }

        static Dictionary<string, Entry> entries;
        static string loadedFrom;

        /// <summary>Host: forgets the values in memory; the next call reads the file again.</summary>
        public static void Reset()
        {
            entries = null;
            loadedFrom = null;
        }

        public static bool HasKey(string key) => Entries().ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            return Entries().TryGetValue(key, out Entry e) && !e.isFloat ? e.intValue : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            return Entries().TryGetValue(key, out Entry e) && e.isFloat ? e.floatValue : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Entries()[key] = new Entry { isFloat = false, intValue = value };
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Entries()[key] = new Entry { isFloat = true, floatValue = value };
            Save();
        }

        public static void DeleteAll()
        {
            Entries().Clear();
            Save();
        }

        /// <summary>Writes every value to the file (Set already does).</summary>
        public static void Save()
        {
            Dictionary<string, Entry> all = Entries();
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, Entry> kv in all)
            {
                sb.Append(kv.Value.isFloat ? FloatTag : IntTag).Append('\t');
                sb.Append(Escape(kv.Key)).Append('\t');
                sb.Append(kv.Value.isFloat
                    ? kv.Value.floatValue.ToString("R", CultureInfo.InvariantCulture)
                    : kv.Value.intValue.ToString(CultureInfo.InvariantCulture));
                sb.Append('\n');
            }
            string dir = loadedFrom;
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, FileName);
            string temp = path + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            File.Move(temp, path, true);
        }

        /// <summary>
        /// The values live in a file under persistentDataPath, not in Unity's per-platform store
        /// such as the registry or a plist. Only int and float values exist here.
        /// </summary>
        static Dictionary<string, Entry> Entries()
        {
            string dir = Application.persistentDataPath;
            if (entries != null && loadedFrom == dir)
                return entries;
            entries = new Dictionary<string, Entry>();
            loadedFrom = dir;
            string path = Path.Combine(dir, FileName);
            if (!File.Exists(path))
                return entries;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]);
                if (parts[0] == IntTag && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                    entries[key] = new Entry { isFloat = false, intValue = i };
                else if (parts[0] == FloatTag && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                    entries[key] = new Entry { isFloat = true, floatValue = f };
            }
            return entries;
        }

        static string Escape(string key)
        {
            return key.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string text)
        {
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char n = text[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// JSON for the serialized fields of an object, as Unity's JsonUtility: public (or
    /// [SerializeField]) instance fields that are not [NonSerialized] or readonly, of these kinds:
    /// bool, integer types, float, double, string, enum (as its number), a [Serializable] class or
    /// struct (as a nested object), and List&lt;T&gt; or T[] of those (as an array). Fields of other
    /// types are left out. FromJson starts from a new T, so fields the text does not name keep their
    /// initial values.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        /// <summary>The object's serialized fields as compact JSON; "" for null, "{}" for a lone value or list.</summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            Type type = obj.GetType();
            if (IsLeaf(type) || IsList(type, out _))
                return "{}";
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        /// <summary>A new T with the fields named in the text set from it.</summary>
        /// <exception cref="ArgumentException">The text is null, empty or not a JSON object, or T cannot hold one.</exception>
        public static T FromJson<T>(string json)
        {
            Type type = typeof(T);
            if (IsLeaf(type) || IsList(type, out _) || type.IsAbstract || type.IsInterface)
                throw new ArgumentException("JSON must represent an object type; " + type.Name + " is not one.");
            if (IsUnityObject(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentException("JSON parse error: the text is empty.");
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                object target = New(type);
                ReadObject(doc.RootElement, target, 0);
                return (T)target;
            }
        }

        // ---- writing ----

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!CanSerialize(f.FieldType, depth + 1))
                    continue;
                if (!first)
                    sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.FieldType, f.GetValue(obj), depth + 1);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, Type type, object value, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float))
            {
                WriteNumber(sb, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                WriteNumber(sb, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (IsInteger(type))
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (IsList(type, out Type element))
            {
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        WriteValue(sb, element, item, depth);
                    }
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value ?? New(type), depth);
            }
        }

        static void WriteNumber(StringBuilder sb, double value, string text)
        {
            // JSON has no NaN or infinities; they go as strings and are read back from strings.
            if (double.IsNaN(value) || double.IsInfinity(value))
                WriteString(sb, text);
            else
                sb.Append(text);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // ---- reading ----

        static void ReadObject(JsonElement json, object target, int depth)
        {
            var fields = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (CanSerialize(f.FieldType, depth + 1))
                    fields[f.Name] = f;
            }
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (!fields.TryGetValue(p.Name, out FieldInfo f))
                    continue;
                if (TryRead(p.Value, f.FieldType, f.GetValue(target), depth + 1, out object value))
                    f.SetValue(target, value);
            }
        }

        /// <summary>The value of the given type read from json; false (field left as it is) when the
        /// JSON value is null or of a kind that does not fit.</summary>
        static bool TryRead(JsonElement json, Type type, object current, int depth, out object value)
        {
            value = null;
            JsonValueKind kind = json.ValueKind;
            if (kind == JsonValueKind.Null || kind == JsonValueKind.Undefined)
                return false;
            try
            {
                if (type == typeof(string))
                {
                    if (kind == JsonValueKind.String) value = json.GetString();
                    else if (kind == JsonValueKind.Number) value = json.GetRawText();
                    else if (kind == JsonValueKind.True || kind == JsonValueKind.False) value = kind == JsonValueKind.True ? "true" : "false";
                    else return false;
                    return true;
                }
                if (type == typeof(bool))
                {
                    if (kind == JsonValueKind.True || kind == JsonValueKind.False) value = kind == JsonValueKind.True;
                    else if (kind == JsonValueKind.Number) value = json.GetDouble() != 0.0;
                    else return false;
                    return true;
                }
                if (type == typeof(float) || type == typeof(double))
                {
                    double d;
                    if (kind == JsonValueKind.Number) d = json.GetDouble();
                    else if (kind == JsonValueKind.String && double.TryParse(json.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double sd)) d = sd;
                    else return false;
                    value = type == typeof(float) ? (object)(float)d : d;
                    return true;
                }
                if (type.IsEnum || IsInteger(type))
                {
                    if (kind != JsonValueKind.Number)
                        return false;
                    Type numberType = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                    object number;
                    if (json.TryGetInt64(out long l)) number = Convert.ChangeType(l, numberType, CultureInfo.InvariantCulture);
                    else if (json.TryGetUInt64(out ulong ul)) number = Convert.ChangeType(ul, numberType, CultureInfo.InvariantCulture);
                    else number = Convert.ChangeType(Math.Truncate(json.GetDouble()), numberType, CultureInfo.InvariantCulture);
                    value = type.IsEnum ? Enum.ToObject(type, number) : number;
                    return true;
                }
                if (IsList(type, out Type element))
                {
                    if (kind != JsonValueKind.Array)
                        return false;
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        if (TryRead(item, element, null, depth, out object v))
                            list.Add(v);
                        else
                            list.Add(EmptyElement(element));
                    }
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, list.Count);
                        list.CopyTo(array, 0);
                        value = array;
                    }
                    else
                    {
                        value = list;
                    }
                    return true;
                }
                if (kind != JsonValueKind.Object)
                    return false;
                object target = current ?? New(type);
                ReadObject(json, target, depth);
                value = target;
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        /// <summary>What a list element that is null or does not fit becomes: "" for strings, a new
        /// object for classes, the default for the rest.</summary>
        static object EmptyElement(Type element)
        {
            if (element == typeof(string))
                return "";
            return element.IsValueType ? Activator.CreateInstance(element) : New(element);
        }

        // ---- types and fields ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (IsUnityObject(t) && t.Namespace == "UnityEngine")
                    break;
                chain.Add(t);
            }
            chain.Reverse();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        yield return f;
                }
            }
        }

        static bool CanSerialize(Type type, int depth)
        {
            if (IsLeaf(type))
                return true;
            if (IsList(type, out Type element))
                return !IsList(element, out _) && CanSerialize(element, depth);
            return IsSerializableComposite(type) && depth <= MaxDepth;
        }

        static bool IsSerializableComposite(Type type)
        {
            if (type.IsPrimitive || type.IsPointer || type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
                return false;
            if (IsUnityObject(type) || typeof(Delegate).IsAssignableFrom(type))
                return false;
            // .NET's own [Serializable] types (Dictionary, Tuple, ...) are not Unity-serializable.
            if (type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System.", StringComparison.Ordinal)))
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsLeaf(Type type)
        {
            return type == typeof(string) || type == typeof(bool) || type == typeof(float) || type == typeof(double)
                || type.IsEnum || IsInteger(type);
        }

        static bool IsInteger(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)
                || type == typeof(uint) || type == typeof(ulong) || type == typeof(ushort) || type == typeof(sbyte);
        }

        static bool IsList(Type type, out Type element)
        {
            element = null;
            if (type.IsArray)
            {
                if (type.GetArrayRank() != 1)
                    return false;
                element = type.GetElementType();
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                element = type.GetGenericArguments()[0];
                return true;
            }
            return false;
        }

        /// <summary>True for UnityEngine.Object and the types derived from it (found by name, so this file
        /// stands apart from the object model).</summary>
        static bool IsUnityObject(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == "UnityEngine.Object")
                    return true;
            }
            return false;
        }

        static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
