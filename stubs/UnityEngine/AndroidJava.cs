// Stand-in for Unity's Android bridge: AndroidJavaClass/AndroidJavaObject call the Java-side stand-in (stubs/Java)
// registered under the Java class name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    public partial class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public partial class AndroidJavaObject : IDisposable
    {
        internal readonly Type type;
        internal readonly object target;

        internal AndroidJavaObject(Type type, object target) { this.type = type; this.target = target; }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = Find(className);
            target = className == "java.lang.String" ? (object)Convert.ToString(args[0]) : Activator.CreateInstance(type, Unwrap(args));
        }

        internal static Type Find(string className)
        {
            var t = typeof(AndroidJavaObject).Assembly.GetTypes()
                .FirstOrDefault(x => x.GetCustomAttribute<JavaClassAttribute>()?.Name == className);
            if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? (object)j.target ?? j.type : a).ToArray();
        }

        object Invoke(string method, object[] args, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            args = Unwrap(args);
            // The method is picked by name and argument count alone, where Unity matches the JNI
            // signature built from the argument types.
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + method);
            var ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            try { return m.Invoke(isStatic ? null : target, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        object Field(string name, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var f = type.GetField(name, flags);
            if (f != null) return f.GetValue(isStatic ? null : target);
            var p = type.GetProperty(name, flags);
            if (p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
            return p.GetValue(isStatic ? null : target);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, false)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, true)); }
        public T Get<T>(string fieldName) { return Wrap<T>(Field(fieldName, false)); }
        public T GetStatic<T>(string fieldName) { return Wrap<T>(Field(fieldName, true)); }
        /// <summary>
        /// Nothing is released here, where Unity frees the Java object's global reference.
        /// </summary>
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Find(className), null) { }
    }
}
