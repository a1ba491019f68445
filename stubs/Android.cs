// Stand-in for Android's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable). There is no Java VM: objects remember their class and arguments, calls
// are printed as class.method(arguments), and runOnUiThread runs the runnable at once.
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        readonly string description;

        public AndroidJavaObject(string className, params object[] args)
        {
            description = args.Length == 0 ? className : className + "(" + Describe(args) + ")";
            if (args.Length > 0 && className != "java.lang.String") Engine.Print("[android] new " + description);
        }

        protected static string Describe(object[] args) => string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a?.ToString() ?? "null"));
        public override string ToString() => description;

        public void Call(string methodName, params object[] args)
        {
            Engine.Print("[android] " + description + "." + methodName + "(" + Describe(args) + ")");
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable runnable) runnable();
        }

        public T CallStatic<T>(string methodName, params object[] args) where T : AndroidJavaObject
        {
            string call = description + "." + methodName + "(" + Describe(args) + ")";
            Engine.Print("[android] " + call);
            return (T)new AndroidJavaObject(call);
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(description + "." + fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>A Java interface implemented in C#: Invoke calls the proxy's own method of that name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public override string ToString() => javaInterface;

        public virtual object Invoke(string methodName, object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
}
