// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): a Java class name is a C# stand-in
// class of that full name, found in the loaded assemblies; methods, fields and properties are called by name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        internal object instance;
        internal Type type;
        protected AndroidJavaObject() { }
        internal AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            instance = Activator.CreateInstance(type, args);
        }

        internal static Type FindClass(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        public void Call(string method, params object[] args) => Invoke(method, args);
        public T Call<T>(string method, params object[] args) => Wrap<T>(Invoke(method, args));
        public void CallStatic(string method, params object[] args) => Invoke(method, args);
        public T CallStatic<T>(string method, params object[] args) => Wrap<T>(Invoke(method, args));
        /// <summary>
        /// Get and GetStatic both read a field or, failing that, a property, whether static or
        /// instance. Unity's Get reads only instance fields, and GetStatic only static ones.
        /// </summary>
        public T Get<T>(string field) => Wrap<T>(Member(field));
        public T GetStatic<T>(string field) => Wrap<T>(Member(field));

        object Invoke(string method, object[] args)
        {
            args = args ?? new object[0];
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + method);
            var ps = m.GetParameters();
            var converted = args.Select((a, i) => a is AndroidJavaObject j ? j.instance : a == null ? null : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(m.IsStatic ? null : instance, converted); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        object Member(string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            var f = type.GetField(name, flags);
            if (f != null) return f.GetValue(f.IsStatic ? null : instance);
            var p = type.GetProperty(name, flags);
            if (p != null) return p.GetValue(p.GetMethod.IsStatic ? null : instance);
            throw new Exception("java.lang.NoSuchFieldError: " + name);
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return value == null ? default : (T)(object)new AndroidJavaObject(value);
            return value == null ? default : (T)value;
        }

        /// <summary>
        /// Releases nothing here, unlike Unity, which frees the reference it holds to the Java
        /// object.
        /// </summary>
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { type = FindClass(className); }
    }

}
