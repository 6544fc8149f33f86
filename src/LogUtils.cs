/*
 * Writes a Unity log line prefixed with the behaviour's GameObject name, for example ['Player'] :
 * 'saved'.
 */
using UnityEngine;

public class LogUtils
{
    public static void Log(MonoBehaviour o, string msg)
    {
        Debug.Log(string.Format("['{0}'] : '{1}' ", o.name, msg));
    }
}
