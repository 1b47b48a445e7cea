// Stand-in for Unity's Android Java bridge: there is no Java side, so calls do nothing and return defaults.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public void Dispose() { }
    }
}
