/*
 * Holds the settings of one MPState database connection and turns them into a parameter table for
 * opening that connection. Instances come either from the public constructor with every value
 * given, or from CreateNew, which picks a fresh ID and fills defaults through the private
 * constructor. GetParams refills one Hashtable kept per instance.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Domain
{
	/// <summary>
	/// Описание подключения для обращения к MPState
	/// </summary>
	internal class DBConnection
	{
	  private int connectionID;
	  private string connectionName;
	  private string dbType;
	  private string location;
	  private string dbName;
	  private string login;
	  private string password;
	  private bool usePool;
    /// <summary>
    /// GetParams returns this same table each time. A later call clears and refills it, so a caller
    /// still holding an earlier result sees the new values.
    /// </summary>
    private Hashtable dbParams = new Hashtable();

    /// <summary>
    /// Конструктор для создания новых подключений
    /// </summary>
    /// <param name="connectionID">ID соединения</param>
    private DBConnection( int connectionID )
    {
      this.connectionID = connectionID;
      this.connectionName = string.Empty;
      // New connections default to Oracle with pooling on and all text fields empty.
      this.dbType   = DBType.Oracle.ToString();
      this.location = string.Empty;
      this.dbName   = string.Empty;
      this.login    = string.Empty;
      this.password = string.Empty;
      this.usePool  = true;
    }
    public DBConnection( int connectionID, string connectionName, string dbType, string location, 
	  string dbName, string login, string password, bool usePool )
    {
      this.connectionID = connectionID;
      this.connectionName = connectionName;
      this.dbType = dbType;
      this.location = location;
      this.dbName = dbName;
      this.login = login;
      this.password = password;
      this.usePool = usePool;
    }

    /// <summary>
    /// ID подключения
    /// </summary>
    public int ConnectionID
    {
      get { return connectionID; }
    }

    /// <summary>
    /// Название подключения
    /// </summary>
    public string ConnectionName 
    { 
      get { return connectionName; }
      set { connectionName = value; }
    }

    /// <summary>
    /// DB Type
    /// </summary>
    public string DbType
    {
      get { return dbType; }
      set { dbType = value; }
    }

    /// <summary>
    /// Адрес сервера
    /// </summary>
    public string Location
    {
      get { return location; }
      set { location = value; }
    }

    /// <summary>
    /// Имя базы данных
    /// </summary>
    public string DBName
    {
      get { return dbName; }
      set { dbName = value; }
    }

    /// <summary>
    /// логин для подключения
    /// </summary>
    public string Login
    {
      get { return login; }
      set { login = value; }
    }

    /// <summary>
    /// пароль для подключения
    /// </summary>
    public string Password
    {
      get { return password; }
      set { password = value; }
    }

    /// <summary>
    /// Использовать пулинг соединений на сервере
    /// </summary>
    public bool UsePool
    {
      get { return usePool; }
      set { usePool = value; }
    }

    /// <summary>
    /// Возвращает параметры базы данных для открытия соединения
    /// </summary>
    public Hashtable GetParams()
    {
      // Clearing first is required because Hashtable.Add throws on a key that is already present,
      // so a second call would fail. ConnectionName, ConnectionID and UsePool are never put in the
      // table.
      dbParams.Clear();
      dbParams.Add(DBConst.dbType, DbType);
      dbParams.Add(DBConst.srvLocation, Location);
      dbParams.Add(DBConst.dbName, DBName);
      dbParams.Add(DBConst.login, Login);
      dbParams.Add(DBConst.psw, Password);

      return dbParams;
    }

    public static DBConnection CreateNew( MPStateDataSet.CONNECTIONDataTable table )
    {
      // The ID is one above the larger of the last service connection ID and every CONNECTIONID in
      // the table. For example, last ID 5 with rows 3 and 8 starts at 6, skips 3, moves to 9 at
      // row 8, and returns 9. An empty table gives last ID + 1.
      int connectionID = SettingsManager.GetLastServiceConnectionID() + 1;
      foreach (MPStateDataSet.CONNECTIONRow row in table.Rows)
      {
        if (row.CONNECTIONID >= connectionID)
        {
          connectionID = row.CONNECTIONID + 1;
        }
      }
      return new DBConnection(connectionID);
    }
	}
}
