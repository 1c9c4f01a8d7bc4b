// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable, AndroidJNI) together with
// the app's own Java side: each call the game makes is answered as that Java side answers on a device.
// Billing answers unpaid: a purchase comes back to the game as cancelled by the user, and a resume finds nothing owned.
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        // The game's activity (GetInstance) and the crash reporter's activity.
        const string GameActivity = "jp.co.amazing.obretia1406jar.obretia1406Activity";
        const string ReportActivity = "jp.co.amazing.quadavojar.quadavoActivity";

        // Google's in-app billing helper reports a purchase the user backs out of with this code.
        const string PurchaseUserCancelled = "-1005";

        static string billingObjectName;

        internal readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public void Dispose() { }

        // Fields: the package queries (StdCaution) are not answered here.
        public T Get<T>(string fieldName) { return default(T); }

        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            object answer = null;
            switch (methodName)
            {
                case "IsForGooglePlay":
                case "IsRelease":
                case "IsEndGetGAID":
                case "IsEnabledPurchase":
                case "IsGCMRegistDone":
                    answer = true;
                    break;
                case "IsGCMRegistSuccess":
                case "existURLSchemeData":
                    answer = false;
                    break;
                case "GetGAID": answer = AdvertisingId(); break;
                case "GetOSVersion": answer = 28; break;
                case "GetDevice": answer = Environment.MachineName; break;
                case "getSignature": answer = "stand-in-signature"; break;
                case "GetSystemInfoStr": answer = "OS:" + Environment.OSVersion + " Device:" + Environment.MachineName; break;
                case "getGCMToken":
                case "getURLSchemeParam":
                    answer = "";
                    break;
                case "runOnUiThread": ((AndroidJavaRunnable)args[0])(); break;
                case "SetupInAppBilling": billingObjectName = (string)args[0]; break;
                case "DisposeInAppBilling": billingObjectName = null; break;
                case "StartPurchase": SendLater("FailedPurchaseProcess", PurchaseUserCancelled); break;
                case "StartResume": SendLater("SendPurchaseInfo", ""); break;
                case "StartConsume": SendLater("EndConsumeFromAndroid", ""); break;
                // StartGetGAID, SetTapjoyNotificationEnable, validateGCM, deleteURLSchemeData, AddConsumeTokenAndProductId: nothing to answer.
            }
            return answer == null ? default(T) : (T)answer;
        }

        // The advertising id of this machine: made once and kept under the data folder.
        static string AdvertisingId()
        {
            string path = Path.Combine(Application.persistentDataPath, "advertising_id.txt");
            if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString());
            return File.ReadAllText(path).Trim();
        }

        // Java's UnitySendMessage to the billing object: delivered on a later frame, as on a device.
        static void SendLater(string methodName, string arg)
        {
            GameObject target = billingObjectName != null ? GameObject.Find(billingObjectName) : null;
            if (target == null) return;
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                b.StartCoroutine(Deliver(b, m, arg));
                return;
            }
        }

        static IEnumerator Deliver(MonoBehaviour b, MethodInfo m, string arg)
        {
            yield return null;
            m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : null);
        }

        internal static AndroidJavaObject Instance(string className)
        {
            return className == GameActivity || className == ReportActivity ? new AndroidJavaObject(className) : null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object answer = methodName == "GetInstance" ? Instance(className) : null;
            return answer == null ? default(T) : (T)answer;
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int PushLocalFrame(int capacity) { return 0; }
        public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
    }
}
