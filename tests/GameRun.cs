using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// One launch of the example, as the README starts it, in a load context of its own, so that the
/// game's static state starts fresh for every run. It reads the same input words.
/// </summary>
public sealed class GameRun
{
    /// <summary>From launch to level select, digital controls.</summary>
    public const string ToLevelSelect = "wait 100\ntap Digital\nwait 40\n";
    /// <summary>Loads level 1 and takes off: throttle, nose up, then level flight at about 4 m.</summary>
    public const string TakeOff = "tap 1\nwait 45\npress Space\nwait 60\npress DownArrow\nwait 15\nrelease DownArrow\nwait 70\npress UpArrow\nwait 15\nrelease UpArrow\n";
    /// <summary>Level 1 flown through its three hoops to the win screen.</summary>
    public const string WinLevel1 = ToLevelSelect + TakeOff + "wait 950\n";

    sealed class Fresh : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Example" or "Game" or "UnityEngine" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    readonly Fresh context = new Fresh();
    readonly StringWriter output = new StringWriter();
    public readonly string Prefs;

    static string NewPrefsFile() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    /// <summary>A prefs file with progress saved up to levelMax, plus more lines in the stand-in's format.</summary>
    public static string PrefsWith(int levelMax, string more = "")
    {
        string prefs = NewPrefsFile();
        File.WriteAllText(prefs, "levelMax\tint\t" + levelMax + "\n" + more);
        return prefs;
    }

    public GameRun(string prefs = null)
    {
        Prefs = prefs ?? NewPrefsFile();
        Type("UnityEngine.Engine").GetField("Out").SetValue(null, output);
        Type("Program").GetMethod("Boot").Invoke(null, new object[] { Prefs });
    }

    public Type Type(string name) =>
        new[] { "Example", "Game", "UnityEngine" }.Select(a => context.LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);

    /// <summary>Plays input words and returns what the run printed meanwhile.</summary>
    public string Play(string script)
    {
        int from = output.GetStringBuilder().Length;
        Type("Program").GetMethod("Play").Invoke(null, new object[] { new StringReader(script) });
        return output.ToString().Substring(from);
    }

    public string Output => output.ToString();

    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    public object Get(string type, string member) => Get(Type(type), null, member);
    public void Set(string type, string member, object value) => Type(type).GetField(member, Any).SetValue(null, value);
    public object Call(string type, string method, params object[] args) => CallOn(Type(type), null, method, args);

    public static object Get(object target, string member) => Get(target.GetType(), target, member);
    public static object Call(object target, string method, params object[] args) => CallOn(target.GetType(), target, method, args);

    static object Get(Type type, object target, string member)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            if (t.GetField(member, Any) is FieldInfo f) return f.GetValue(target);
            if (t.GetProperty(member, Any) is PropertyInfo p) return p.GetValue(target);
        }
        throw new MissingMemberException(type.Name, member);
    }

    static object CallOn(Type type, object target, string method, object[] args)
    {
        for (Type t = type; t != null; t = t.BaseType)
            if (t.GetMethods(Any).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length) is MethodInfo m)
                return m.Invoke(target, args);
        throw new MissingMethodException(type.Name, method);
    }

    /// <summary>A live object by name, or one of its components by type name.</summary>
    public object Find(string name, string component = null)
    {
        object go = Call("UnityEngine.GameObject", "Find", name);
        return component == null || go == null ? go : go.GetType().GetMethod("GetComponent").MakeGenericMethod(Type(component)).Invoke(go, null);
    }
}
