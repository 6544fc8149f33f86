// Stands in for the Google Sheets cloud connector asset (CloudConnectorCore, GSFUJsonHelper; global
// namespace). The sheet server can't be had: a table is read as a JSON array of rows from the file
// <name>.json in the folder that GAME_SHEET_TABLES names (default: Application.dataPath + "/tables"),
// and answered through processedResponseCallback on the next frame, as the server's reply would be.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public static class CloudConnectorCore
{
    public enum QueryType
    {
        getTable
    }

    /// <summary>
    /// Raised with the query, the names of the tables answered and each table's rows as JSON.
    /// </summary>
    public static UnityEvent<QueryType, List<string>, List<string>> processedResponseCallback = new UnityEvent<QueryType, List<string>, List<string>>();

    /// <summary>
    /// Asks for a table; the answer comes on the next frame, so listeners added meanwhile hear it.
    /// </summary>
    public static void GetTable(string tableName, bool runtime)
    {
        GameObject request = new GameObject("CloudConnectorRequest");
        UnityEngine.Object.DontDestroyOnLoad(request);
        request.AddComponent<Reply>().tableName = tableName;
    }

    private class Reply : MonoBehaviour
    {
        public string tableName;

        private void Start()
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SHEET_TABLES") ?? Application.dataPath + "/tables";
            string path = Path.Combine(folder, tableName + ".json");
            if (File.Exists(path))
            {
                processedResponseCallback.Invoke(QueryType.getTable, new List<string> { tableName }, new List<string> { File.ReadAllText(path) });
            }
            else
            {
                Debug.LogError("CloudConnector: no table " + path);
            }
            Destroy(gameObject);
        }
    }
}

public static class GSFUJsonHelper
{
    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }

    /// <summary>
    /// The rows of a JSON array, each read as a T.
    /// </summary>
    public static T[] JsonArray<T>(string json)
    {
        return JsonUtility.FromJson<Wrapper<T>>("{\"array\":" + json + "}").array;
    }
}
