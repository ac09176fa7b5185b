/*
 * Opens and holds one SQLite connection to a database file in the app's persistent data folder,
 * and runs SQL through it. The first time the file is missing, a bundled copy from Resources is
 * written there. Callers use the static ExecuteQuery overloads: each resets LastError, makes sure
 * the connection is set up, builds a command with optional positional parameters, and hands it to
 * Execute, which marks a duplicate-table failure before rethrowing. Setup runs from Awake, from
 * the query methods, or from sqLiteLink when its connection is null, and the isInitialized flag
 * stops it from repeating.
 */
using System;
using UnityEngine;
using Mono.Data.SqliteClient;
using System.Data.Common;
using System.IO;

public enum ConnectionType
{
    SQLite,
    MySQL
}
public enum SQLError
{
    None,
    OpenConnectionError,
    ReadError,
    WriteError,
    TableAlreadyExists
}

public class Connection : Singleton<Connection>
{
    public string databaseName = "database1.db";
    public const ConnectionType startConnectionType = ConnectionType.SQLite;
    SqliteConnection _sqLiteConnection;
    /// <summary>
    /// Written by each run of Initialize that gets past the isInitialized check, and read by both
    /// ExecuteQuery overloads to pick a branch.
    /// </summary>
    public static ConnectionType CurrentConnectionType;
    /// <summary>
    /// Shared by all callers: every ExecuteQuery call resets it to None, so it only describes the
    /// most recent query.
    /// </summary>
    public static SQLError LastError;

    public static SqliteConnection sqLiteLink {
        get
        {
            // A null connection clears the flag so that Initialize rebuilds the connection instead
            // of returning early.
            if (Instance._sqLiteConnection == null)
            {
                Instance.isInitialized = false;
                Instance.Initialize(ConnectionType.SQLite);
            }
            return Instance._sqLiteConnection;
        }
        set
        {
            Instance._sqLiteConnection = value;
        }
    }

    void Awake()
    {
        Initialize(ConnectionType.SQLite);
    }

    /// <summary>
    /// SQLite reads backslashes, % and _ literally inside quotes, so they are kept as typed.
    /// </summary>
    public static string SanitizeString(string str)
    {
        // Null gives an empty string; for example the input O'Brien|Jr comes back as O"BrienJr,
        // with the quote turned into a double quote and the bar dropped.
        if (str == null) return string.Empty;
        if (str.Contains("\0")) {
            str = str.Replace("\0", @"\\0");
        }
        if(str.Contains("'")) {
            str = str.Replace("'", "\"");
        }
        if (str.Contains("|")) {
            str = str.Replace("|", "");
        }
        return str;
    }

    bool isInitialized;
    void Initialize(ConnectionType type)
    {
        // After the first full run this returns at once, so the type passed by later calls is
        // ignored while the flag stays set.
        if (isInitialized) return;
        CurrentConnectionType = type;
        switch (CurrentConnectionType)
        {
            case ConnectionType.SQLite:
                string filePath = System.IO.Path.Combine(Application.persistentDataPath, databaseName);
                // The bundled TextAsset named database is copied only when no file exists yet, so
                // later runs keep whatever was written to the file on disk.
                if (!File.Exists(filePath)) {
                    byte[] data = Resources.Load<TextAsset>("database").bytes;
                    File.WriteAllBytes(filePath, data);
                }
                else {
                    Debug.Log("File found on " + filePath);
                }
                // The assignment goes through the static property, so the connection is stored on
                // Instance; Open then reads it back through the getter, which finds it non-null
                // and does not re-enter Initialize.
                sqLiteLink = new SqliteConnection("URI=file:" + filePath);
                sqLiteLink.Open();
                break;
            case ConnectionType.MySQL:
                break;
        }
        // Set only at the end, so if copying or opening throws, the flag stays false and the next
        // call retries the whole setup.
        isInitialized = true;
    }

    public static void Close() {
        sqLiteLink.Close();
    }
    public static DbDataReader ExecuteQuery(string query)
    {
        LastError = SQLError.None;
        // Runs setup on first use, so queries work even before Awake has run.
        Instance.Initialize(ConnectionType.SQLite);
        DbDataReader reader = null;
        switch (CurrentConnectionType)
        {
            case ConnectionType.SQLite:
                DbCommand dbCmd = sqLiteLink.CreateCommand();
                dbCmd.CommandText = query;
                reader = Execute(dbCmd);
                reader.Close();
                break;
            case ConnectionType.MySQL:
                break;
        }
        return reader;
    }

    /// <summary>
    /// A CREATE TABLE that SQLite refuses because the table exists sets LastError, and the
    /// exception goes on to the caller.
    /// </summary>
    private static DbDataReader Execute(DbCommand dbCmd)
    {
        try
        {
            return dbCmd.ExecuteReader();
        }
        catch (Exception e)
        {
            // The error is recognised only by its message text; any other failure leaves LastError
            // at None, the value the caller just set.
            if (e.Message.Contains("already exists"))
            {
                LastError = SQLError.TableAlreadyExists;
            }
            throw;
        }
    }

    /// <summary>
    /// Values bind by position to the names :p0, :p1 and so on; for example ExecuteQuery("... where
    /// id = :p0", 5) adds one parameter :p0 with value 5.
    /// </summary>
    public static DbDataReader ExecuteQuery(string query, params object[] parameters)
    {
        LastError = SQLError.None;
        Instance.Initialize(ConnectionType.SQLite);
        DbDataReader reader = null;
        switch (CurrentConnectionType)
        {
            case ConnectionType.SQLite:
                DbCommand dbCmd = sqLiteLink.CreateCommand();
                dbCmd.CommandText = query;
                // A null array adds no parameters, and the query runs as written.
                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        DbParameter param = dbCmd.CreateParameter();
                        param.ParameterName = ":p" + i;
                        param.Value = parameters[i];
                        dbCmd.Parameters.Add(param);
                    }
                }
                reader = Execute(dbCmd);
                reader.Close();
                break;
            case ConnectionType.MySQL:
                break;
        }
        return reader;
    }
}
