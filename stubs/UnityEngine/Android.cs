// Stand-in for Unity's Android bridge: logs each call with its arguments. A call or static field
// that returns an AndroidJavaObject returns one named for what it stands for, and a string field
// returns its own name, so chains such as currentActivity.startActivity(chooser) run.
using System.Linq;

namespace UnityEngine
{
  public class AndroidJavaObject
  {
    readonly string what;

    public AndroidJavaObject(string className, params object[] args)
    {
      what = className;
      Debug.Log("android new " + className + "(" + string.Join(", ", args) + ")");
    }

    protected AndroidJavaObject(string what, bool result)
    {
      this.what = what;
    }

    public void Call(string methodName, params object[] args)
    {
      Call<object>(methodName, args);
    }

    public T Call<T>(string methodName, params object[] args)
    {
      string call = what + "." + methodName + "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a)) + ")";
      Debug.Log("android " + call);
      return Result<T>(call);
    }

    public T CallStatic<T>(string methodName, params object[] args)
    {
      return Call<T>(methodName, args);
    }

    public T GetStatic<T>(string fieldName)
    {
      return Result<T>(what + "." + fieldName);
    }

    static T Result<T>(string what)
    {
      object result = typeof(T) == typeof(string) ? what : typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(what, true) : null;
      return (T)result;
    }

    public override string ToString()
    {
      return what;
    }
  }

  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(className, true)
    {
    }
  }
}
