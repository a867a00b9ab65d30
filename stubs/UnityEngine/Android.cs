// Stand-in for the Unity engine's Java bridge (AndroidJavaClass, AndroidJavaObject): there is no Android here, so every call is logged and answers the type's default value (a Java object: one whose calls answer so too).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Log("Call " + methodName);
        }

        public T Get<T>(string fieldName)
        {
            Log("Get " + fieldName);
            return Default<T>(fieldName);
        }

        internal T Default<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default;
        }

        internal void Log(string what)
        {
            Debug.Log("AndroidJava (no Android here): " + className + "." + what);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log("CallStatic " + methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log("CallStatic " + methodName);
            return Default<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Log("GetStatic " + fieldName);
            return Default<T>(fieldName);
        }
    }
}
