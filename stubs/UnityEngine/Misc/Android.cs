// Stand-in for Unity: AndroidJavaObject/AndroidJavaClass, a device stand-in that prints each call and returns defaults.
using System;
using System.Linq;

namespace UnityEngine
{
    // No Java runs here: each call is printed as "[android] class.member(args)". A call whose result
    // is a Java object gets a new stand-in object named after the call; any other result is default(T).
    // android.os.Process.killProcess ends the host, as it ends the app on a device.
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Print("new " + className, args);
        }

        internal AndroidJavaObject(string className, bool quiet)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
            return Result<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
            if (_className == "android.os.Process" && methodName == "killProcess")
            {
                Application.Quit();
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(_className + "." + methodName, args);
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Print(_className + "." + fieldName, null);
            return Result<T>(fieldName);
        }

        public void Dispose()
        {
        }

        T Result<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(_className + "." + member, true);
            }
            if (typeof(T) == typeof(AndroidJavaClass))
            {
                return (T)(object)new AndroidJavaClass(_className + "." + member, true);
            }
            return default(T);
        }

        static void Print(string what, object[] args)
        {
            string list = args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
            Console.WriteLine("[android] " + what + (args == null ? "" : "(" + list + ")"));
        }

        public override string ToString()
        {
            return "AndroidJavaObject(" + _className + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className, true)
        {
            Console.WriteLine("[android] class " + className);
        }

        internal AndroidJavaClass(string className, bool quiet)
            : base(className, quiet)
        {
        }
    }
}
