// Stand-in for Unity (UnityEngine): the network ping and the Android device's Java bridge.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>A real ping, sent to the host in setting UNITY_PING_HOST (127.0.0.1 unless set),
    /// whatever address the caller names.</summary>
    public class Ping
    {
        readonly System.Threading.Tasks.Task<System.Net.NetworkInformation.PingReply> reply;

        public Ping(string address)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_PING_HOST") ?? "127.0.0.1";
            reply = new System.Net.NetworkInformation.Ping().SendPingAsync(host, 1000);
        }

        /// <summary>True once the reply has come; waits for it up to the ping's own timeout.</summary>
        public bool isDone
        {
            get {
                try {
                    return reply.Wait(1000) && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success;
                } catch (AggregateException) {
                    return false;
                }
            }
        }

        public void DestroyPing() { }
    }

    /// <summary>The Android device's stand-in for the three calls the game makes: the SDK level
    /// (setting ANDROID_SDK_INT, 21 unless set), the default locale's language (the machine's
    /// culture) and the activity's shareText (printed).</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "java/util/Locale" && methodName == "getLanguage") {
                return (T)(object)CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            }
            throw new UnityException("No Java method " + className + "." + methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName != "shareText") {
                throw new UnityException("No Java method " + className + "." + methodName);
            }
            Debug.Log("shareText: " + args[0] + " | " + args[1]);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "android.os.Build$VERSION" && fieldName == "SDK_INT") {
                return (T)(object)int.Parse(Environment.GetEnvironmentVariable("ANDROID_SDK_INT") ?? "21");
            }
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") {
                return (T)(object)new AndroidJavaObject("currentActivity");
            }
            throw new UnityException("No Java field " + className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "java/util/Locale" && methodName == "getDefault") {
                return (T)(object)new AndroidJavaObject(className);
            }
            throw new UnityException("No Java method " + className + "." + methodName);
        }
    }
}
