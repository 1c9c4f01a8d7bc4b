// Stand-in for the SocialWorker plug-in (posting through the device's Twitter and LINE apps; here
// because its callback takes this folder's SocialWorkerResult). No such app is on this machine, so
// each post answers NotAvailable at once.
using System;

namespace SWorker
{
    public static class SocialWorker
    {
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
        {
            onResult(SocialWorkerResult.NotAvailable);
        }

        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            onResult(SocialWorkerResult.NotAvailable);
        }
    }
}
