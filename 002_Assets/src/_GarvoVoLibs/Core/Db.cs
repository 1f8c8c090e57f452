using System;
using UnityEngine;

namespace _GarvoVoLibs
{
    /// <summary>
    /// The client's log: it writes through the engine's log.
    /// </summary>
    public static class Db
    {
        public static void Log(object msg, UnityEngine.Object ctx = null)
        {
            Debug.Log(msg);
        }

        public static void LogWarning(object msg)
        {
            Debug.LogWarning(msg);
        }

        public static void LogException(string msg, Exception ex)
        {
            Debug.LogError(msg + ex);
        }
    }
}
