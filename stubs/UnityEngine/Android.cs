// Stand-in for UnityEngine's Android Java bridge: there is no Java here, so a static call is printed and
// answers default; a static "exit" (the game's ILBridge.exit) ends the application as Application.Quit does.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            System.Console.WriteLine("AndroidJava: " + className + "." + fieldName);
            return default;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            System.Console.WriteLine("AndroidJava: " + className + "." + methodName + "()");
            if (methodName == "exit") Application.Quit();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
