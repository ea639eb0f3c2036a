// Stand-in for Unity's Android Java bridge: a device with only this app installed (other packages have no launch intent).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            // Only these two calls are answered; any other call throws a plain Exception, where
            // Unity raises AndroidJavaException.
            object r = (className, methodName) switch
            {
                ("android.app.Activity", "getPackageManager") => new AndroidJavaObject("android.content.pm.PackageManager"),
                ("android.content.pm.PackageManager", "getLaunchIntentForPackage") =>
                    (string)args[0] == Application.identifier ? new AndroidJavaObject("android.content.Intent") : null,
                _ => throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName),
            };
            return (T)r;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
