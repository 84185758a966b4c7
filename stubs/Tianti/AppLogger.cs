// Stand-in for the Tianti analytics SDK: every call is only logged.
using UnityEngine;

namespace Tianti
{
    public static class AppLogger
    {
        public static void init(string appKey, string channel) { Debug.Log("AppLogger.init " + appKey + " " + channel); }
        public static void onEvent(string eventId) { Debug.Log("AppLogger.onEvent " + eventId); }
        public static void onSubStart(string level) { Debug.Log("AppLogger.onSubStart " + level); }
        public static void onSubEnd(string level) { Debug.Log("AppLogger.onSubEnd " + level); }
        public static void onPassFail(bool pass) { Debug.Log("AppLogger.onPassFail " + pass); }
    }
}
