// Stand-in for the Android side of the plugins (UnityEngine.AndroidJavaClass, AndroidJavaObject,
// AndroidJavaRunnable): each Java call received is printed with its arguments; runOnUiThread runs
// its runnable; a call of an object type answers a new AndroidJavaObject, any other the default.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        object Receive(string method, object[] args, Type answer)
        {
            Debug.Log("Android: " + className + "." + method + "(" + string.Join(", ", args.Select(a => a is Array list ? string.Join(", ", list.Cast<object>()) : a)) + ")");
            if (method == "runOnUiThread") ((AndroidJavaRunnable)args[0])();
            if (answer == typeof(AndroidJavaObject)) return new AndroidJavaObject("java.lang.Object");
            return answer.IsValueType && answer != typeof(void) ? Activator.CreateInstance(answer) : null;
        }

        public void Call(string methodName, params object[] args) => Receive(methodName, args, typeof(void));
        public T Call<T>(string methodName, params object[] args) => (T)Receive(methodName, args, typeof(T));
        public void CallStatic(string methodName, params object[] args) => Receive(methodName, args, typeof(void));
        public T CallStatic<T>(string methodName, params object[] args) => (T)Receive(methodName, args, typeof(T));
        public T GetStatic<T>(string fieldName) => (T)Receive(fieldName, new object[0], typeof(T));
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
