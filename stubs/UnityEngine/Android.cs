// Stand-in for Unity's Android Java bridge: there is no Java side, so calls do nothing and return defaults.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T Get<T>(string fieldName) => default(T);
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }
}
