// Stand-in for Unity's Android bridge: a "Java" class is the C# class of the same full name (a plug-in's Java half), reached by reflection.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public class AndroidJavaObject : IDisposable {
        internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        readonly object obj;
        GCHandle handle;
        internal AndroidJavaObject(object obj) { this.obj = obj; }
        public AndroidJavaObject(string className, params object[] args) {
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
            obj = Activator.CreateInstance(type, Any, null, Unwrap(args), null);
        }
        public void Call(string methodName, params object[] args) { Invoke(methodName, BindingFlags.InvokeMethod, args); }
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, BindingFlags.InvokeMethod, args));
        public T Get<T>(string fieldName) => Wrap<T>(Invoke(fieldName, BindingFlags.GetField | BindingFlags.GetProperty, null));
        /// <summary>
        /// Unity returns a JNI reference to the Java object; this stub pins the wrapped C# object
        /// with a GCHandle and returns that handle, which only this stub's AndroidJNI.FromByteArray
        /// turns back into an object.
        /// </summary>
        public IntPtr GetRawObject() {
            if (!handle.IsAllocated) handle = GCHandle.Alloc(obj);
            return GCHandle.ToIntPtr(handle);
        }
        public void Dispose() { if (handle.IsAllocated) handle.Free(); }

        object Invoke(string name, BindingFlags how, object[] args) => obj.GetType().InvokeMember(name, how | Any, null, obj, Unwrap(args));
        static object[] Unwrap(object[] args) => args?.Select(a => a is AndroidJavaObject j ? j.obj : a).ToArray();
        internal static T Wrap<T>(object r) =>
            typeof(T) == typeof(AndroidJavaObject) && r != null && !(r is AndroidJavaObject) ? (T)(object)new AndroidJavaObject(r) :
            r == null || r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T));
    }

    // The Java side calls back by method name.
    public class AndroidJavaProxy {
        public AndroidJavaProxy(string javaInterface) { }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) =>
            AndroidJavaObject.Wrap<AndroidJavaObject>(GetType().InvokeMember(methodName, BindingFlags.InvokeMethod | AndroidJavaObject.Any, null, this, args));
    }

    public static class AndroidJNI {
        public static byte[] FromByteArray(IntPtr array) => (byte[])GCHandle.FromIntPtr(array).Target;
    }
}
