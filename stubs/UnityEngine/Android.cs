// Stand-in for the app's Android side (its Java activity is not rebuilt): calls on the current activity are
// logged and answered on a later frame by a message to the object named "Android", as UnitySendMessage does.
// WeChat login is a sign-in service and is not rebuilt: it answers with a fresh code.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + methodName + "(" + string.Join(", ", args) + ")");
            switch (methodName)
            {
                case "AuthronizeWx":
                    string code = Guid.NewGuid().ToString("N");
                    Host.Post(() => AndroidActivity.Send("ReceiveAuthorizeMsg", code));
                    break;
                case "getDeviceInfo":
                    string info = "{\"OAID\":\"" + AndroidActivity.OAID + "\",\"brand\":\"stand-in\",\"model\":\"headless\",\"os_version\":\"13\",\"screen_width\":" + Host.ScreenWidth + "}";
                    Host.Post(() => AndroidActivity.Send("ReceiveDeviceInfo", info));
                    break;
                case "installNormal":
                    string path = args[args.Length - 1].ToString();
                    Debug.Log("[Android] install " + path + " (" + new FileInfo(path).Length + " bytes)");
                    break;
            }
        }

        public override string ToString() { return "currentActivity"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject();
            throw new InvalidOperationException("No static field " + className + "." + fieldName);
        }
    }

    public static class AndroidActivity
    {
        /// <summary>The device's advertising id, which the activity hands in at start.</summary>
        public static string OAID = Guid.NewGuid().ToString();

        /// <summary>The activity's start: it sends ReceiveOAID to the object named "Android".</summary>
        public static void SendOAID() { Host.Post(() => Send("ReceiveOAID", OAID)); }

        internal static void Send(string method, string message)
        {
            GameObject android = GameObject.Find("Android");
            if (android == null) Debug.LogError("UnitySendMessage: object Android not found");
            else android.SendMessage(method, message);
        }
    }
}
