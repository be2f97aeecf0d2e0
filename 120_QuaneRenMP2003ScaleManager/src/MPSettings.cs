/*
 * Holds the scale manager's configuration in memory and mediates access to its local database.
 * LoadSettings reads connection values from the settings file into a Hashtable, reopens the shared
 * database mediator and loads four configuration tables. The many properties then read and write
 * rows of those tables, keyed by setting name. SaveSettings writes the connection values back to
 * the file and the tables back to the database, optionally in one transaction. Other methods query
 * or update the department, sales-area and scale tables directly through the mediator, each while
 * holding the lock on the mediator object, so LoadSettings must run before any property that looks
 * up a row.
 */
using System;
using System.Collections;
using System.Data;
using System.CodeDom.Compiler;
using System.ComponentModel;

using QuaneRen.Globals;
using QuaneRen.Devices;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
  internal class MPSettings
  {
    /// <summary>
    /// In-memory copy of the scale manager's key/value configuration table. Properties find rows in
    /// it by key through Rows.Find, which needs the loaded table to have a primary key on the key
    /// column. LoadSettings replaces the whole instance.
    /// </summary>
    private DataTable scaleMgrConfig = new DataTable();

    /// <summary>
    /// Данные конфигурации сервера обновлений кассовых весов
    /// </summary>
    private DataTable dataPumpConfig = new DataTable();
    /// <summary>
    /// Профили Пампа
    /// </summary>
    private DataTable dataPumpProfile = new DataTable();
    /// <summary>
    /// Параметры участка
    /// </summary>
    private DataTable sareaClntConfig = new DataTable();

    /// <summary>
    /// Данные по подключению к БД
    /// </summary>
    private Hashtable localBaseConfig = new Hashtable();
    /// <summary>
    /// Объект для связи с БД
    /// </summary>
    private IMPDataBase baseMediator = new MPBaseMediator();
       
    /// <summary>
    /// Загружает все настройки из локальной БД
    /// </summary>
    public void LoadSettings()
    {
      // A fresh Hashtable is created on every load, so values set through the LocalDB* properties
      // before this call are discarded.
      localBaseConfig = new Hashtable();

      // лезем в файл за данными по подключению к БД
      if(!FileSettings.IsSettingsExist())
      {
        // файл настроек для клиентской части является обязательным
        string nonCorrectMessage = 
          string.Format(ScaleManager.CultureStrings.ConfigFileNotFound, 
          FileSettings.SettingsPath);
        throw new ScaleManagerException(nonCorrectMessage);
      }
      lock(localBaseConfig)
      {
        // dbType is read without a default, unlike the other keys, which fall back to an empty
        // string or "0". LocalDBType later parses this text case-insensitively into DBType.
        localBaseConfig[DBConst.dbType] = FileSettings.GetString(DBConst.dbType);
        localBaseConfig[DBConst.srvLocation] = FileSettings.GetString(DBConst.srvLocation, "");
        localBaseConfig[DBConst.dbName] = FileSettings.GetString(DBConst.dbName, "");
        localBaseConfig[DBConst.login] = FileSettings.GetString(DBConst.login, "");
        localBaseConfig[DBConst.psw] = FileSettings.GetString(DBConst.psw, "");
        // Kept as text; LocalDBWaitConnect converts it with Convert.ToUInt16, so the file value
        // must be a whole number from 0 to 65535.
        localBaseConfig[DBConst.waitBeforeConnect] = FileSettings.GetString(DBConst.waitBeforeConnect, "0");
      }
      // устанавливаем данные для подключения к локальной БД
      // подключаемся к локальной БД и загружаем из нее данные
      lock(baseMediator)
      {
        // Any open connection is closed first so each load starts from a newly opened one; this
        // lets LoadSettings be called again to reload.
        if(baseMediator.IsOpened())
        {
          baseMediator.Close();
        }
        baseMediator.Open(null, false, false);
        // Each GetDir call returns a new DataTable that replaces the field, so references obtained
        // before the reload, such as a DataPumpProfile copy, do not reflect the newly loaded data.
        scaleMgrConfig = baseMediator.GetDir(SyncConst.ScaleMgrConfig.TableName);
        dataPumpConfig = baseMediator.GetDir(SyncConst.DataPumpConfig.TableName);
        // Profiles are loaded with the five-argument overload; PumpParam walks every row of this
        // table, and DataPumpProfile hands out copies of it.
        dataPumpProfile = baseMediator.GetDir(SyncConst.PumpProfile.TableName, "", 
          SyncConst.PumpProfile.ProfileID, "", false);
        sareaClntConfig = baseMediator.GetDir(SyncConst.SAreaClientConfig.TableName);
        // Writes the SMTP and e-mail values from the freshly loaded table into the settings file.
        // This needs the SmtpSrv, EmailFrom and EmailTo rows to exist, because their Find results
        // are used without a null check.
        MakeMailConfigFile();
      }
    }

		/// <summary>
		/// Saves all settings(in memory) to local DB and file
		/// </summary>
    public void SaveSettings()
    {
      // The parameterless overload always saves inside a transaction.
      SaveSettings(true);
    }

    /// <summary>
    /// Saves all settings(in memory) to local DB and file
    /// </summary>
    public void SaveSettings(bool saveInTransaction)
    {
      lock(localBaseConfig) // удерживаем lock_2: localBaseConfig
      {
        // сохраняем данные по подключению к БД в файл
        FileSettings.SetParameter(DBConst.dbType, (string)localBaseConfig[DBConst.dbType], false, "");
        FileSettings.SetParameter(DBConst.srvLocation, (string)localBaseConfig[DBConst.srvLocation], false, "");
        FileSettings.SetParameter(DBConst.dbName, (string)localBaseConfig[DBConst.dbName], false, "");
        FileSettings.SetParameter(DBConst.login, (string)localBaseConfig[DBConst.login], false, "");
        FileSettings.SetParameter(DBConst.psw, (string)localBaseConfig[DBConst.psw], true, "");
        FileSettings.SetParameter(DBConst.waitBeforeConnect, (string)localBaseConfig[DBConst.waitBeforeConnect], false, "");
      }

      lock(baseMediator) // удерживаем lock_1: DB
      {
        try
        {
          // When false, no transaction is begun or ended here, which lets a caller wrap this save
          // in a transaction of its own.
          if(saveInTransaction)
          {
            baseMediator.BeginTransaction();
          }

          // Only these three tables are written back; dataPumpProfile is loaded but not saved
          // here.
          baseMediator.UpdateDir(scaleMgrConfig);
          baseMediator.UpdateDir(dataPumpConfig);
          baseMediator.UpdateDir(sareaClntConfig);
          // Runs in the same transaction as the table updates and after sareaClntConfig is
          // written, so scales are detached according to the SalesArea list being saved.
          UnMapScalesIfNeeded();

          if(saveInTransaction)
          {
            baseMediator.EndTransaction(true);
          }
          // The mail settings file is rewritten only after the database steps succeed; on any
          // exception control goes to the catch and the file keeps its previous mail values.
          MakeMailConfigFile();
        }
        catch
        {
          if(saveInTransaction)
          {
            // The transaction is rolled back only if this method began it, and the original
            // exception is rethrown unchanged.
            baseMediator.EndTransaction(false);
          }
          throw;
        }
      }
    }

    #region Properties

    /// <summary>
    /// Exposes the shared mediator. This class serializes its own use of it with
    /// lock(baseMediator); code that uses the returned object directly is covered by those locks
    /// only if it locks the same object.
    /// </summary>
    public IMPDataBase DBAccessor
    {
      get { return baseMediator; }
		}

    /// <summary>
    /// Gets the version of the local db.
    /// </summary>
    /// <value>The local DB version.</value>
    public BaseVersion LocalDBVersion
    {
      get 
      {
        lock(baseMediator)
        {
          // Reads the version from the database itself through DBUpdater, under the mediator lock,
          // rather than from the in-memory tables.
          return DBUpdater.GetBaseVersion(baseMediator);
        }
      }
    }

    //данные типа системы
    /// <summary>
    /// Gets the type of the system.
    /// </summary>
    /// <value>The type of the system.</value>
    public SystemType LocalDBSystemType
    {
      get 
      {
        lock(baseMediator)
        {
          return DBUpdater.GetBaseSystemType(baseMediator);
        }
      }
    }

    /// <summary>
    /// Local db min version needs for existing this instance.
    /// </summary>
    /// <value>The local DB min version.</value>
    public static BaseVersion LocalDBMinVersion
    {
      get 
      {
        // A new instance is created on each access, so a caller may keep or compare it without
        // affecting any other caller.
        return new BaseVersion(4, 13);
      }
    }

    /// <summary>
    /// Gets the type of the local system.
    /// </summary>
    /// <value>The type of the local system.</value>
    public static SystemType LocalSystemType
    {
      // Constant ScaleSystem; LocalDBSystemType, by contrast, reads the type stored in the
      // database.
      get { return SystemType.ScaleSystem;}
    }

    //данные базы ScaleManager, с которой работает приложение
    /// Название ScaleManager
    public string LocalSystemName
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          // Find returns null for a missing key and this property has no null check, so the
          // AppName row must exist in the loaded table; the same holds for every property here
          // that uses the Find result directly.
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.AppName);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return "";
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.AppName);
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// ID ScaleManager
    public int LocalSystemID
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SysID);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return 0;
          // Convert.ToInt32 parses the stored text, e.g. "17" gives 17; DBNull maps to 0.
          return Convert.ToInt32(val);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SysID);
          // Stored as decimal text, the same form the getter parses.
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// <summary>
    /// Возвращает период почтовой рассылки
    /// </summary>
    public int ScaleMailSendPeriod
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          // Unlike many properties here, the mail settings tolerate a missing row: a missing row
          // and a DBNull value both yield 30.
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSendPeriod);
          // no rows => return default value
          if(row == null)
            return 30;
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return 30;
            
          return Convert.ToInt32(val);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          // Checked before any row is touched, so a value of 0 or below leaves the table
          // unchanged; 1 is the smallest accepted period.
          if (value <1 )
            throw new MPException(CultureStrings.InvalidScaleMailSendPeriod);
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSendPeriod);
          // no rows => add it
          if(row == null)
          {
            // The row is created on first write with only its key set and added to the in-memory
            // table; it reaches the database on the next SaveSettings.
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailSendPeriod;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// <summary>
    /// Возвращает паузу между посылками одинаковых сообщений об ошибках
    /// </summary>
    public int ScaleMailSendPause
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          // A missing row or DBNull gives 0, which is also the smallest value the setter accepts.
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSendPause);
          // no rows => return default value
          if(row == null)
            return 0;
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return 0;
            
          return Convert.ToInt32(val);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          // 0 is allowed here, unlike ScaleMailSendPeriod whose minimum is 1.
          if (value <0 )
            throw new MPException(CultureStrings.InvalidScaleMailSendPause);
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSendPause);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailSendPause;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// <summary>
    /// Возвращает список получателей почты об ошибках (разделенный ;)
    /// </summary>
    public string ScaleMailReceivers
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailReceivers);
          // no rows => return default value
          if(row == null)
            return "";
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return "";
            
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailReceivers);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailReceivers;
            scaleMgrConfig.Rows.Add(row);
          }
          // Stored as given, without validation; CreateScaleMailMessageParams later splits it on
          // ';'.
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// <summary>
    /// Возвращает отправителя
    /// </summary>
    public string ScaleMailSender
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSender);
          // no rows => return default value
          if(row == null)
            return "";
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return "";
            
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSender);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailSender;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// <summary>
    /// Возвращает тему сообщения
    /// </summary>
    public string ScaleMailSubject
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSubject);
          // no rows => return default value
          if(row == null)
            return "";
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return "";
            
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailSubject);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailSubject;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// <summary>
    /// Возвращает шаблон текста сообщения
    /// </summary>
    public string ScaleMailMessagePattern
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          // Without a row or with DBNull the pattern falls back to the ProblemScalesTag constant
          // itself.
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailMessagePattern);
          // no rows => return default value
          if(row == null)
            return ScaleMailMessageParams.ProblemScalesTag;
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return ScaleMailMessageParams.ProblemScalesTag;

          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleMailMessagePattern);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.ScaleMailMessagePattern;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// <summary>
    /// Возвращает, нужно ли отсылать уведомления об ошибках
    /// </summary>
    public bool SendScaleMail
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SendScaleMailMessage);
          // no rows => return default value
          if(row == null)
            return false;
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return false;
            
          // Any positive number means true; 0 and negative numbers mean false. The setter writes
          // "1" or "0".
          return Convert.ToInt32(val) > 0;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SendScaleMailMessage);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.SendScaleMailMessage;
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value?"1":"0";
        }
      }
    }
    /// <summary>
    /// Создает экземпляр структуры с параметрами для формирования 
    /// сообщения об ошибках
    /// </summary>
    /// <returns>Структура с параметрами</returns>
    public ScaleMailMessageParams CreateScaleMailMessageParams()
    {
      // Each property below takes and releases the scaleMgrConfig lock on its own, so the values
      // are not read together under one lock.
      ScaleMailMessageParams par = new ScaleMailMessageParams();
      par.MessagePattern = ScaleMailMessagePattern;
      // String.Split keeps empty entries: "r1;r2;" gives three receivers with an empty last one,
      // and an empty setting gives one empty string.
      par.Receivers = ScaleMailReceivers.Split(';');
      par.Sender = ScaleMailSender;
      par.SendPause = ScaleMailSendPause;
      par.SendPeriod = ScaleMailSendPeriod;
      // The SMTP server comes from SMTPSrv, which, unlike the ScaleMail* properties, needs its row
      // to exist.
      par.SmtpServer = SMTPSrv;
      par.Subject = ScaleMailSubject;

      return par;

    }
    /// <summary>
    /// Возвращает период перезагрузки весов с ошибками
    /// </summary>
    public int ScaleHaltReloadCycles
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          // Unlike most getters, this read can change the table: FindInScaleMgrConfig adds a row
          // holding "0" when the key is missing.
          string val = FindInScaleMgrConfig(
            SyncConst.ScaleMgrConfig.ScaleHaltReloadCycles, 
            "0");
          // Convert.ToInt32 throws on non-numeric text; the default "0" gives 0.
          return Convert.ToInt32(val);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          // Creates the row with "0" if it is missing, then overwrites that value.
          DataRow row = AddRowToScaleMgrConfigIfNeed(
            SyncConst.ScaleMgrConfig.ScaleHaltReloadCycles,
            "0");
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    public int PrimarySaleAreaID
    {
      // Constant 0; no configuration is consulted.
      get{return 0;}
    }
    /// Размер файла лога в байтах
    public int FileLogSizeInBytes
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.FileLogSize);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A stored 0 is treated like a missing value: both give 10*1024*1024 = 10485760.
          if(val is DBNull || Convert.ToInt32(val) == 0) 
            return 10*1024*1024;
          return Convert.ToInt32(val);
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.FileLogSize);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// Размер файла лога в мегабайтах
    public int FileLogSizeInMBytes
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.FileLogSize);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull || Convert.ToInt32(val) == 0) 
            return 10;
          // Integer division by 1048576 rounds down: a stored 15728640 gives 15, and a stored
          // 1500000 gives 1.
          return Convert.ToInt32(val)/(1024*1024);
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.FileLogSize);
          // Converts megabytes back to bytes before storing: 20 is stored as "20971520".
          row[SyncConst.ScaleMgrConfig.Value] = (value*1024*1024).ToString();
        }
      }
    }
    /// Опция, позволяющая при старте ServiceScaleManager
    /// удалить в структуре директорий на диске
    /// объекты, для которых нет записей в БД
    public bool ClearIgnoredDirs
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ClearIgnoredDirs);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return false;
          // Only positive values count as true; a negative number reads as false.
          if(Convert.ToInt32(val) > 0) 
            return true;
          return false;
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ClearIgnoredDirs);
          
          if(value)
            row[SyncConst.ScaleMgrConfig.Value] = "1";
          else
            row[SyncConst.ScaleMgrConfig.Value] = "0";
        }
      }
    }
    /// <summary>
    /// Период очистки лога в днях
    /// </summary>
    public int LogPeriod
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.LogDays);
          // The cast needs the cell to hold text rather than DBNull; Convert.ToInt32 with base 10
          // then parses it.
          string numOfDaysStr = (string)row[SyncConst.ScaleMgrConfig.Value];
          int numOfDays = Convert.ToInt32(numOfDaysStr, 10);
          return numOfDays;
        }
      }
      set
      {
        lock (scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.LogDays);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }

    /// <summary>
    /// Тип базы, к которой пытаемся подключиться
    /// </summary>
    public DBType LocalDBType
    {
      get 
      {
        lock(localBaseConfig)
        {
          // Enum.Parse with ignoreCase true accepts any casing of a DBType member name and throws
          // ArgumentException for any other text.
          return (DBType)Enum.Parse(typeof(DBType), 
            (string)localBaseConfig[DBConst.dbType], true);
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.dbType] = value.ToString();
        }
      }

    }

    /// <summary>
    /// Логин в БД
    /// </summary>
    public string LocalDBLogin
    {
      get 
      {
        lock(localBaseConfig)
        {
          return (string)localBaseConfig[DBConst.login];
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.login] = value;
        }
      }

    }

    /// <summary>
    /// Пароль для доступа к БД
    /// </summary>
    public string LocalDBPassword
    {
      get 
      {
        lock(localBaseConfig)
        {
          return (string)localBaseConfig[DBConst.psw];
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.psw] = value;
        }
      }

    }

    /// <summary>
    /// Расположение сервера БД
    /// </summary>
    public string LocalDBServerLocation
    {
      get 
      {
        lock(localBaseConfig)
        {
          return (string)localBaseConfig[DBConst.srvLocation];
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.srvLocation] = value;
        }
      }
     
      
    }

    /// <summary>
    /// Название БД
    /// </summary>
    public string LocalDBName
    {
      get 
      {
        lock(localBaseConfig)
        {
          return (string)localBaseConfig[DBConst.dbName];
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.dbName] = value;
        }
      }

    }

    /// <summary>
    /// Время ожидания подключения к локальной БД
    /// </summary>
    public ushort LocalDBWaitConnect
    {
      get 
      {
        lock(localBaseConfig)
        {
          // Convert.ToUInt16 parses the stored text; text outside 0..65535 throws
          // OverflowException.
          return Convert.ToUInt16(localBaseConfig[DBConst.waitBeforeConnect]);
        }
      }
      set
      {
        lock(localBaseConfig)
        {
          localBaseConfig[DBConst.waitBeforeConnect] = value.ToString();
        }
      }

    }

		/// <summary>
		/// Тип Хранилища Данных для Пампа
		/// </summary>
		public DBType PumpSourceType
		{
			get
      {						
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpSourceType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // DBNull or empty text both default to DBType.File; other text is parsed
          // case-insensitively.
          if(val is DBNull || ((string)val).Length == 0) 
            return DBType.File;
          return (DBType)Enum.Parse(typeof(DBType), (string)val, true);
        }				
      }

			set
			{				
        DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpSourceType);
        row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
      }
		}

    /// <summary>
    /// Тип Канала Связи для Пампа
    /// </summary>
    public ChannelType PumpChannelType
    {
      get
      {						
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpChannelType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A DBNull or empty value defaults to ChannelType.Net.
          if(val is DBNull || ((string)val).Length == 0) 
            return ChannelType.Net;
          return (ChannelType)Enum.Parse(typeof(ChannelType), (string)val, true);
        }				
      }      								
      set
      {				
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpChannelType);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }				
      }
    }

		/// <summary>
		/// Расположение Источника Данных для Пампа
		/// </summary>
    public string PumpDSLocation
		{
			get
			{				
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDSLocation);
          // Unlike the neighbouring Pump* getters there is no DBNull check, so the cast needs this
          // row to hold a string.
          return (string)row[SyncConst.ScaleMgrConfig.Value];			
        }
      }
        
			set
			{
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDSLocation);
          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
			}
		}
    /// Расположение сервера БД для Пампа
    public string PumpDBServerLocation
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBServerLocation);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBServerLocation);

          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// Название БД для Пампа
    public string PumpDBName
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBName);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBName);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }

		/// Логин для доступа к БД до Пампа
		public string PumpDBLogin
		{
			get 
			{
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBLogin);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
			}
			set
			{
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBLogin);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
		}

		/// Пароль для доступа к БД до Пампа
		public string PumpDBPassword
		{
			get
			{				
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBPsw);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          
          // The stored text is what Crypt.CryptValue produced in the setter; it passes through
          // Crypt.UncryptValue so callers get the plain value.
          Crypt cr = new Crypt();
          return cr.UncryptValue((string)val);					
          
        }        
			}
			set
			{				
        lock(scaleMgrConfig)
        {
          Crypt cr = new Crypt();

          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDBPsw);
          // Run through Crypt.CryptValue before storing, matching the getter's UncryptValue.
          row[SyncConst.ScaleMgrConfig.Value] = cr.CryptValue(value);					
        }        
			}
		}
    /// Маска до Пампа
    public string PumpMask
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpMask);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpMask);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// Тип загрузки таблиц товаров Пампом
    public PumpUpdateType PumpDirUpdateType
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDirUpdateType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A DBNull or empty value defaults to PumpUpdateType.Full.
          if(val is DBNull || ((string)val).Length == 0) 
            return PumpUpdateType.Full;
          return (PumpUpdateType)Enum.Parse(typeof(PumpUpdateType), (string)val, true);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpDirUpdateType);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// Пароль для доступа к БД в LockInp
    public string LockPassword
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.LockPassword);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          
          Crypt cr = new Crypt();
          // Same store-encrypted, return-decrypted scheme as PumpDBPassword, on the LockPassword
          // row.
          return cr.UncryptValue((string)val);					
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          Crypt cr = new Crypt();
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.LockPassword);
          row[SyncConst.ScaleMgrConfig.Value] = cr.CryptValue(value);					
        }
      }
    }


		/// Способ загрузки товаров в весы
		public ScaleSendType ScaleSendType
		{
			get 
			{
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleSendType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A DBNull or empty value defaults to ScaleSendType.Full.
          if(val is DBNull || ((string)val).Length == 0) 
            return ScaleSendType.Full;
          return (ScaleSendType)Enum.Parse(typeof(ScaleSendType), (string)val, true);
        }
			}
			set
			{
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleSendType);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
			}
		}    

    //параметры профиля пампа
    
    /// Ping time Пампа
    public int PumpPingTime
    {
      get 
      {
        lock(dataPumpConfig)
        {
          // Builds a DataTable.Select filter on key and profile: the key value is quoted and the
          // profile ID is not, e.g. with CurPumpProfileID 2 the filter ends in "=2".
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.PingTime,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          // Takes the first match. A profile with no such row leaves pRows empty and indexing [0]
          // throws IndexOutOfRangeException; the value must be decimal text.
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }

    /// Packet size Пампа
    public int PumpPacketSize
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.DataQuant,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }

    /// <summary>
    /// Max message number in dir packet Пампа
    /// </summary>
    public int PumpDirMaxPackets
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.DirMaxPackets,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          // Same lookup as PumpPingTime with the DirMaxPackets key. Each of these getters reads
          // CurPumpProfileID, which takes the scaleMgrConfig lock while dataPumpConfig is held.
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }
    /// Number of reconnect times Пампа
    public int PumpNumReconnect
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.NumReconnect,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }
    /// Интервал между пакетами в милисекундах Пампа
    public int PumpPacketsInterval
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.PacketsInterval,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          // Returned as stored, without the /1000 scaling that PumpParam applies to ping time,
          // reply timeout and blocking time.
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }
    /// Таймаут ожидания ответа Пампа
    public int PumpReplyTimeout
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.ReplyTimeout,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }

    /// Время блокировки после ошибки связи с Сервером Пампа
    public int PumpErrorBlockingTime
    {
      get 
      {
        lock(dataPumpConfig)
        {
          string selPExpr = 
            string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key,
            SyncConst.DataPumpConfig.ErrorBlockingTime,
            SyncConst.DataPumpConfig.ProfileID,
            CurPumpProfileID);
          DataRow[] pRows = dataPumpConfig.Select(selPExpr);
          return Convert.ToInt32((string)pRows[0][SyncConst.DataPumpConfig.Value], 10);
        }
      }
    }

    /// Способ экспорта данных сканеров штрих-кодов
    public PumpExportType PumpDataExportType
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpExportType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A DBNull or empty value defaults to PumpExportType.UploadAfterStart.
          if(val is DBNull || ((string)val).Length == 0) 
            return PumpExportType.UploadAfterStart;

          return (PumpExportType)Enum.Parse(typeof(PumpExportType), (string)val, true);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.PumpExportType);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }

    /// <summary>
    /// Gets the pump profiles.
    /// </summary>
    /// <value>The data pump profile.</value>
    public DataTable DataPumpProfile
    {
      // Returns a copy, so callers can read or change it without touching the table that PumpParam
      // walks.
      get {return dataPumpProfile.Copy();}
    }

    /// <summary>
    /// Параметры Пампа
    /// </summary>
    public DataTable PumpParam
    {
      get 
      {
        lock(dataPumpConfig)
        {
          // Builds a separate presentation table instead of exposing dataPumpConfig; edits reach
          // the configuration only through the setter.
          DataTable pPumpConfigPres = 
            new DataTable(dataPumpConfig.TableName);
          
          DataColumn tmpCol;
          tmpCol = pPumpConfigPres.Columns.Add(
            SyncConst.DataPumpConfig.Description, typeof(string));
          
          tmpCol = pPumpConfigPres.Columns.Add(
            SyncConst.DataPumpConfig.Value, typeof(string));
        
          tmpCol = pPumpConfigPres.Columns.Add(
            SyncConst.DataPumpConfig.Key, typeof(string));

          // Key and profile ID form the primary key set below, so adding a second row with the
          // same pair throws ConstraintException.
          tmpCol = pPumpConfigPres.Columns.Add(
            SyncConst.DataPumpConfig.ProfileID, typeof(int));

          // устанавливаем первичный ключ
          pPumpConfigPres.PrimaryKey = new DataColumn[] 
          {
            pPumpConfigPres.Columns[SyncConst.DataPumpConfig.Key],
            pPumpConfigPres.Columns[SyncConst.DataPumpConfig.ProfileID]
          };

        
          DataRow[] selRows; // строки соответствующие выбранному параметру
          string selExpr = "";
          DataRow newRow;
          //мы обязаны обойти все профили
          foreach(DataRow profileRow in dataPumpProfile.Rows)
          {
            // PumpDBOptions
            // Ping time
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.PingTime,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            // Each parameter is looked up per profile; every profile in dataPumpProfile must have
            // a row for all seven keys, otherwise selRows[0] throws.
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();						
            newRow[SyncConst.DataPumpConfig.Description] = CultureStrings.PingParamName;
            // The shown value is the stored value divided by 1000 with integer division: 30000
            // becomes "30" and 1500 becomes "1".
            newRow[SyncConst.DataPumpConfig.Value] = 
              (Convert.ToInt32((string)selRows[0][SyncConst.DataPumpConfig.Value], 10)/1000).ToString();
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);

            // size of a packet
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.DataQuant,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = CultureStrings.DataQuantParamName;
            // Packet size is copied as stored, without scaling.
            newRow[SyncConst.DataPumpConfig.Value] = 
              selRows[0][SyncConst.DataPumpConfig.Value];
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);

            // reply timeout
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.ReplyTimeout,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = 
              CultureStrings.ReplyTimeoutParamName;
            // Reply timeout is divided by 1000 like ping time.
            newRow[SyncConst.DataPumpConfig.Value] = 
              (Convert.ToInt32((string)selRows[0][SyncConst.DataPumpConfig.Value], 10)
              /1000).ToString();
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);

            // server error blocking time
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.ErrorBlockingTime,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = 
              CultureStrings.SrvErrorBlockingTimeParamName;
            // Error blocking time is divided by 1000 as well; number of reconnects, packets
            // interval and DirMaxPackets below are copied unchanged.
            newRow[SyncConst.DataPumpConfig.Value] = 
              (Convert.ToInt32((string)selRows[0][SyncConst.DataPumpConfig.Value], 10)
              /1000).ToString();
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);

            // number of the reconnect times
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.NumReconnect,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = 
              CultureStrings.NumReconnectParamName;
            newRow[SyncConst.DataPumpConfig.Value] = 
              selRows[0][SyncConst.DataPumpConfig.Value];
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);

            //packets interval
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.PacketsInterval,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = 
              CultureStrings.PacketsIntervalParamName;
            newRow[SyncConst.DataPumpConfig.Value] = 
              selRows[0][SyncConst.DataPumpConfig.Value];
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);


            // DirPackets
            // DirMaxPackets
            selExpr = 
              string.Format("{0}='{1}' and {2}={3}", 
              SyncConst.DataPumpConfig.Key,
              SyncConst.DataPumpConfig.DirMaxPackets,
              SyncConst.DataPumpConfig.ProfileID,
              profileRow[SyncConst.PumpProfile.ProfileID]);
            selRows = dataPumpConfig.Select(selExpr);

            newRow = pPumpConfigPres.NewRow();
            newRow[SyncConst.DataPumpConfig.Description] = 
              CultureStrings.DirMaxPacketsParamName;
            newRow[SyncConst.DataPumpConfig.Value] = 
              selRows[0][SyncConst.DataPumpConfig.Value];
            newRow[SyncConst.DataPumpConfig.Key] = 
              selRows[0][SyncConst.DataPumpConfig.Key];
            newRow[SyncConst.DataPumpConfig.ProfileID] = 
              selRows[0][SyncConst.DataPumpConfig.ProfileID];
            pPumpConfigPres.Rows.Add(newRow);
          }

          // Rows come out grouped by profile in dataPumpProfile order, seven per profile.
          return pPumpConfigPres;
        }
      }
      set
      {
        // Only rows of SyncConst.UserSyncProfileID are written back; rows of other profiles in the
        // passed table are ignored.
        lock(dataPumpConfig)
        {
          DataRow[] selRows;
          DataRow[] selValRows;
          string selExpr = "";
          // PumpDBOptions
          // Ping time
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.PingTime, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          // The same filter is applied to the incoming table and to dataPumpConfig, so both must
          // contain the matching row, and the incoming table needs Key and ProfileID columns the
          // filter can compare.
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);
					
          // Reverses the getter's scaling: a shown "30" is stored as "30000". Because the getter
          // rounded down, a stored 1500 that is shown and saved back becomes 1000.
          int tmp1 = Convert.ToInt32((string)selValRows[0][SyncConst.DataPumpConfig.Value])*1000;
          selRows[0][SyncConst.DataPumpConfig.Value] = tmp1.ToString();
					
          // Packet size          
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.DataQuant, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);					
          selRows[0][SyncConst.DataPumpConfig.Value] = 
            selValRows[0][SyncConst.DataPumpConfig.Value];
					
          // reply timeout 
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.ReplyTimeout, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);

          int tmp2 = Convert.ToInt32((string)selValRows[0][SyncConst.DataPumpConfig.Value])*1000;
          selRows[0][SyncConst.DataPumpConfig.Value] = tmp2.ToString();

          // server error blocking time
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.ErrorBlockingTime, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);

          // Here the cell is converted without a string cast, so a numeric cell is accepted as
          // well as text.
          int tmp3 = Convert.ToInt32(selValRows[0][SyncConst.DataPumpConfig.Value])*1000;
          selRows[0][SyncConst.DataPumpConfig.Value] = tmp3.ToString();          
					
          // number of the reconnect times
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.NumReconnect, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);
          selRows[0][SyncConst.DataPumpConfig.Value] = 
            selValRows[0][SyncConst.DataPumpConfig.Value];          
					
          // packets interval
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.PacketsInterval, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);
          selRows[0][SyncConst.DataPumpConfig.Value] = 
            selValRows[0][SyncConst.DataPumpConfig.Value];					
					
          //Maximal message number in one package
          //DirPackets
          selExpr = string.Format("{0}='{1}' and {2}={3}", 
            SyncConst.DataPumpConfig.Key, 
            SyncConst.DataPumpConfig.DirMaxPackets, 
            SyncConst.DataPumpConfig.ProfileID,
            SyncConst.UserSyncProfileID);
          selValRows = value.Select(selExpr);
          selRows = dataPumpConfig.Select(selExpr);					
          selRows[0][SyncConst.DataPumpConfig.Value] = 
            selValRows[0][SyncConst.DataPumpConfig.Value];					
        }
      }
    }

    /// Количество одновременных подключений к локальной БД
    public int MaxDBConnection
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.MaxDBConn);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // DBNull, empty or whitespace-only text all give 5; otherwise the trimmed text is parsed
          // as base 10.
          if(val is DBNull) 
            return 5;
          
          // сначала обрезим пробелы
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          strVal = strVal.Trim();
          if(strVal.Length == 0)
            return 5;
          return Convert.ToInt32(strVal, 10);
            
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.MaxDBConn);
          // Stored as decimal text; the getter trims and parses it.
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }
    /// <summary>
    /// Получает или устанавливает флаг, что надо использовать синхронизацию
    /// </summary>
    public bool UseSync
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return false;
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          // SyncFlags is one decimal number holding bit flags: 1 is UseSync, 2 UsePump and 4
          // SendMail. E.g. "5" has 1 and 4 set, so UseSync and SendMail are true and UsePump
          // false.
          if((Convert.ToInt32(strVal, 10) & 1) == 0)
            return false;
          return true;
            
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          // The setter needs the row to hold decimal text; a DBNull cell does not pass the string
          // cast.
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          int intVal = Convert.ToInt32(strVal, 10);
          // Clearing uses (x | 1) ^ 1, which turns bit 1 off whatever its state: 7 becomes 6 and 6
          // stays 6. The other bits are preserved.
          if(value)
            intVal |= 1;
          else
            intVal = (intVal | 1)^1;					
          row[SyncConst.ScaleMgrConfig.Value] = intVal.ToString();
        }
      }
    }
    /// Получает или устанавливает флаг, что надо использовать Пампа
    public bool UsePump
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return false;
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          if((Convert.ToInt32(strVal, 10) & 2) == 0)
            return false;
          return true;
            
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          int intVal = Convert.ToInt32(strVal, 10);
          // Same read-modify-write as UseSync on bit 2: clearing turns 7 into 5.
          if(value)
            intVal |= 2;
          else
            intVal = (intVal | 2)^2;					
          row[SyncConst.ScaleMgrConfig.Value] = intVal.ToString();
        }
      }
    }
    /// Получает или устанавливает флаг, что надо собирать статистику по весам
    public bool CollectScalesStat
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.CollectScalesStat);
          // no rows => return default value
          if(row == null)
            return false;
        
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return false;
            
          return Convert.ToInt32(val) > 0;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.CollectScalesStat);
          // no rows => add it
          if(row == null)
          {
            row = scaleMgrConfig.NewRow();
            row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.CollectScalesStat;
						// A new row starts with an empty value, which the next step overwrites
						// with "1" or "0".
						row[SyncConst.ScaleMgrConfig.Value] = "";
            scaleMgrConfig.Rows.Add(row);
          }
          row[SyncConst.ScaleMgrConfig.Value] = value?"1":"0";
        }
      }
    }
    /// Возвращает, нужно ли отсылать уведомления об ошибках
    public bool SendMail
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return false;
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          // Bit 4 of SyncFlags; separate from SendScaleMail, which uses its own row.
          if((Convert.ToInt32(strVal, 10) & 4) == 0)
            return false;
          return true;
            
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncFlags);
          string strVal = (string)row[SyncConst.ScaleMgrConfig.Value];
          int intVal = Convert.ToInt32(strVal, 10);
          if(value)
            intVal |= 4;
          else
            intVal = (intVal | 4)^4;					
          row[SyncConst.ScaleMgrConfig.Value] = intVal.ToString();
        }
      }
    }
    /// <summary>
    /// Возвращает, нужно ли переписывать весы при старте службы
    /// </summary>
    public bool RewriteScales
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.RewriteScales);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull)
            return false;
          int intVal =Convert.ToInt32(val);
          // Any non-zero value, negative included, reads as true, unlike ClearIgnoredDirs where
          // only positive values count.
          if(intVal == 0)
            return false;
          return true;
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.RewriteScales);
          int intVal = 0;
          if(value)
            intVal = 1;
          row[SyncConst.ScaleMgrConfig.Value] = intVal.ToString();
        }
      }
    }

    //параметры клиента отправляющего данные о продажах

    /// <summary>
    /// Получает или устанавливает список идентификаторов участков
    /// </summary>
    public string SalesArea
    {
      get 
      {
        lock(sareaClntConfig)
        {
          DataRow row = sareaClntConfig.Rows.Find(SyncConst.SAreaClientConfig.SAreaID);
          object val = row[SyncConst.SAreaClientConfig.Value];
          if(val is DBNull) 
            return "";
          // Surrounding whitespace is trimmed. The result is a comma-separated ID list; the
          // methods below treat an empty list or "0" as no area restriction.
          return ((string)val).Trim();
        }
      }
      set
      {
        lock(sareaClntConfig)
        {
          DataRow row = sareaClntConfig.Rows.Find(SyncConst.SAreaClientConfig.SAreaID);
          // Stored as given; the getter trims it and NormalizeIdList parses it where it is used in
          // SQL.
          row[SyncConst.SAreaClientConfig.Value] = value;
        }
      }
    }
    
    /// <summary>
    /// Возвращает список участков заданных в sareaList и которые не помечены 
    /// как удаленные
    /// </summary>
    /// <param name="sareaList">Список участков разделенных ,</param>
    /// <returns>сам список</returns>
    public DataTable GetAliveSalesArea(string sareaList)
    {
      lock(baseMediator)
      {
        string whExpr = 
          SyncConst.DelFlagField + "=0";
        // An empty list or "0" leaves only the deleted-flag filter, so every live area is
        // returned. Otherwise the IDs are normalized, e.g. " 2, 5" becomes "in (2,5)".
        sareaList = sareaList.Trim();
        if(sareaList != "0" && sareaList.Length > 0)
        {
          whExpr = string.Format(
            "{0} and {1} in ({2})", 
            whExpr, SyncConst.ScaleSArea.SAreaID, NormalizeIdList(sareaList));
        }

        return baseMediator.GetDir(
          SyncConst.ScaleSArea.TableName, whExpr, 
          SyncConst.ScaleSArea.SAreaName, "", false);    
      }
    }
    

    /// <summary>
    /// Список отделов доступных участков
    /// </summary>
    public DataTable SuppScaleSDept
    {
      get 
      {
        lock(baseMediator)
        {
          string whExpr = "";
          // SalesArea takes the sareaClntConfig lock while baseMediator is already held here.
          string slist = this.SalesArea.Trim();
          if(slist.Length > 0 && slist != "0")
          {
            whExpr = string.Format(
              " and {0}.{1} in ({2}) ",
              SyncConst.ScaleSArea.TableName, 
              SyncConst.ScaleSArea.SAreaID, 
              NormalizeIdList(slist));
          }
          // Joins departments to their areas, keeps rows where neither is flagged deleted,
          // optionally restricts to the listed areas and sorts by area name, then department name.
          string tmp = string.Format(
            "select {0}.{2},{4},{5},{6} " + 
            "from {0},{1} where {0}.{3}={1}.{2} and {0}.{7}=0 and {1}.{7}=0 {8} " + 
            "order by {4},{6}",
            SyncConst.ScaleSDept.TableName, 
            SyncConst.ScaleSArea.TableName,
            SyncConst.ScaleSArea.SAreaID,
            SyncConst.ScaleSDept.SAreaID,
            SyncConst.ScaleSArea.SAreaName,
            SyncConst.ScaleSDept.SDeptID,
            SyncConst.ScaleSDept.SDeptName,
            SyncConst.DelFlagField,
            whExpr);
          // The mediator is cast to IMPDbCommandExecuter to run raw SQL; the cast throws
          // InvalidCastException if the object does not implement it.
          IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
          return execCmd.GetDir(tmp);
        }
      }
    }
    
    /// <summary>
    /// Gets the scale S dept.
    /// </summary>
    /// <value>The scale S dept.</value>
    public DataTable ScaleSDept
    {
      get 
      {
        lock(baseMediator)
        {
          // Returns all non-deleted departments regardless of the SalesArea list.
          return baseMediator.GetDir(SyncConst.ScaleSDept.TableName, SyncConst.DelFlagField+"=0", SyncConst.ScaleSDept.SDeptName, "", false);    
        }
      }
    }
    
    /// <summary>
    /// Сохраняет только изменившиеся отделы
    /// Все сохраняемые отделы обязаны иметь строки с такими же SDeptID 
    /// создаваемые при вызове ScaleSDept в локальной базе
    /// </summary>
    /// <param name="scaleSDept">Новые данный об отделах</param>
    public void SaveScaleSDept(DataTable scaleSDept)
    {
      // The status update is prepared once outside the loop and reused, with only its SDeptID
      // parameter changed per department.
      string tmp;
      // устанавливаем значения для строки изменяющей статус весов
      tmp = string.Format("update {1} set {2}={3} where {4}={0}{4}",
        QueryParam.ParamsPref,
        SyncConst.Scale.TableName,
        SyncConst.Scale.ScaleStatus,
        (int)ScaleStatus.Supported,
        SyncConst.Scale.SDeptID);
      
      //пераметры строки изменения статуса
      QueryParamCollection parStSD = new QueryParamCollection();
      parStSD.Add(new QueryParam(
        SyncConst.Scale.TableName, 
        SyncConst.Scale.SDeptID, 
        SyncConst.Scale.SDeptID));
      
      // подготавливаем строку запроса изменяющую статус весов
      PrepQuery prepStScale = new PrepQuery(tmp, parStSD);

      // начинаем транзакцию и блокируем все присутствующие данные
      bool isLocalTran = false;
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      lock(baseMediator)
      {
        try
        {
          // A transaction is started only when none is open, so this method can run inside a
          // caller's transaction without committing or rolling it back.
          if(!baseMediator.InTransaction())
          {
            baseMediator.BeginTransaction();
            isLocalTran = true;
          }
        
          // параметры запроса получения информации об отделе
          QueryParamCollection getListParam = new QueryParamCollection();          
          // формируем строку запроса информации об отделе
          string prepListQS =
            string.Format(
            "select * from {1} where {2}={0}{2}", 
            QueryParam.ParamsPref, 
            SyncConst.ScaleSDept.TableName, 
            SyncConst.ScaleSDept.SDeptID);
        
          getListParam.Add(
            new QueryParam(
            SyncConst.ScaleSDept.TableName, 
            SyncConst.ScaleSDept.SDeptID,
            SyncConst.ScaleSDept.SDeptID));
          // An empty table with the department schema collects just the changed rows, so one
          // UpdateDir call at the end writes them all.
          DataTable updSDept = baseMediator.GetDirSchema(SyncConst.ScaleSDept.TableName);
          // создаем внутренний запрос получения информации об отделе, строка которого несуществует в переданных данных
          PrepQuery prepCScaleSDept = new PrepQuery(prepListQS, getListParam);
          
          // проходимся по всем отделам для которых была информация на ScaleServer
          foreach(DataRow dRow in scaleSDept.Rows)
          {
            int rSDeptID = Convert.ToInt32(
              dRow[SyncConst.ScaleSDept.SDeptID]);
            // проверяем значения полей для того чтобы определить, 
            // нужно ли обновлять этот отдел в БД
            // для этого надо считать поля из БД и сравнить с данными от 
            // ScaleServer
            int newAFNum = Convert.ToInt32(
              dRow[SyncConst.ScaleSDept.ArtForceNum]);
            int newActType = Convert.ToInt32(
              dRow[SyncConst.ScaleSDept.KeysSetType]);

            prepCScaleSDept.Parameters.SetValue(
                    SyncConst.ScaleSDept.SDeptID,
                        rSDeptID);
            // Reads the local copy of the department; locSD.Rows[0] needs every incoming SDeptID
            // to exist locally already.
            DataTable locSD = baseMediator.GetDir(prepCScaleSDept, false);
            int locAFNum = Convert.ToInt32(locSD.Rows[0][
              SyncConst.ScaleSDept.ArtForceNum]);
            int locActType = Convert.ToInt32(
              locSD.Rows[0][SyncConst.ScaleSDept.KeysSetType]);
            // Only ArtForceNum and KeysSetType decide whether a department is rewritten. Area,
            // name, reload flag and deleted flag are taken from the local row, not the incoming
            // one.
            if(locAFNum != newAFNum || newActType != locActType)
            {
              // даные не совпадают, будем обновлять БД
              DataRow newRow = updSDept.NewRow();
              newRow[SyncConst.ScaleSDept.SDeptID] = rSDeptID;
              newRow[SyncConst.ScaleSDept.SAreaID] = locSD.Rows[0][
                SyncConst.ScaleSDept.SAreaID];
              newRow[SyncConst.ScaleSDept.SDeptName] = locSD.Rows[0][
                SyncConst.ScaleSDept.SDeptName];
              newRow[SyncConst.ScaleSDept.ReloadData] = locSD.Rows[0][
                SyncConst.ScaleSDept.ReloadData];
              newRow[SyncConst.DelFlagField] = locSD.Rows[0][
                SyncConst.DelFlagField];
              // When ArtForceNum changes, UpdateSNum becomes 1 and ReloadData is forced to REOnly;
              // if only KeysSetType changed, UpdateSNum is 0 and the local ReloadData stays. E.g.
              // local 3/1 against incoming 4/1 sets both, local 3/1 against incoming 3/2 does not.
              if(locAFNum != newAFNum)
              {
                newRow[SyncConst.ScaleSDept.UpdateSNum] = 1;
                newRow[SyncConst.ScaleSDept.ReloadData] = (int)SDeptReloadType.REOnly;
              }
              else
                newRow[SyncConst.ScaleSDept.UpdateSNum] = 0;
              newRow[SyncConst.ScaleSDept.ArtForceNum] = newAFNum;
              newRow[SyncConst.ScaleSDept.KeysSetType] = newActType;
              // UpdateKeys comes from the incoming row, not the local one.
              newRow[SyncConst.ScaleSDept.UpdateKeys] = dRow[
                SyncConst.ScaleSDept.UpdateKeys];
              updSDept.Rows.Add(newRow);


              // Scales of a department whose ArtForceNum changed get status Supported right away,
              // before the department rows are saved.
              if(locAFNum != newAFNum)
              {
                // устанавливаем параметр запроса изменения статуса весов
                prepStScale.Parameters.SetValue(SyncConst.Scale.SDeptID, rSDeptID);
                // выполняем запрос
                execCmd.ExecuteNonQuery(prepStScale);
              }
            }
          }
          // UpdateDir is skipped when no department differs.
          if(updSDept.Rows.Count > 0)
          {
            baseMediator.UpdateDir(updSDept);
          }

          if(isLocalTran)
          {
            baseMediator.EndTransaction(true);
          }
        }
        catch(Exception ex)
        {
          // The exception is logged before the rollback and the rethrow.
          Log.Write(ex, null);
          if(isLocalTran)
          {
            baseMediator.EndTransaction(false);
          }
          throw;
        }
      }
    }

    /// <summary>
    /// Обрабатывает изменения вызванные изменением списка участков
    /// </summary>
    /// <param name="oldSAreasList">Список участков списка для 
    /// SalesArea до изменения</param>
    /// <remarks>
    /// Отделы, которые использовались в старом списке, но не используются 
    /// в новом будут перезапрошены их получения от ScaleServer.
    /// </remarks>
    public void ProcessSAreaChanges(string oldSAreasList)
    {
      // An empty list or "0" means every area was in use, so nothing is marked.
      if(oldSAreasList.Length == 0 || oldSAreasList == "0")
        return;
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      lock(baseMediator)
      {
        string scrQS = string.Format(
          "update {0} set {1}={2} where {3} not in ({4})",
          SyncConst.ScaleSDept.TableName,
          SyncConst.ScaleSDept.ReloadData,
          (int)SDeptReloadType.REOnly,
          SyncConst.ScaleSDept.SAreaID,
          NormalizeIdList(oldSAreasList));
        // Marks with REOnly every department whose SAreaID is not in the old list; e.g. old list
        // "1,2" marks the departments of areas 3 or 7. The list is normalized to integers before
        // it goes into the SQL.
        execCmd.ExecuteNonQuery(scrQS);
      }
    }
    #endregion
      

    /// <summary>
    /// Получает или устанавливает текущий идентификатор профиля Пампа.    
    /// </summary>
    public int CurPumpProfileID
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.DataPumpProfileID);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // DBNull gives profile 0; the Pump* getters put this ID into their filters.
          if(val is DBNull) 
            return 0;
          return Convert.ToInt32(val);
        }
      }
      set
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.DataPumpProfileID);
          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }

		/// <summary>
    /// Выдает данные для подключения к БД в соответствии с указанным
    /// в сохраненном профиле. Профиль содержит данные для подключения 
    /// к базе данных отдающей изменения по ЦБ
    /// </summary>
    public Hashtable PumpDBParam
    {
      get 
      {
        Hashtable hs = new Hashtable();
        // Builds the same keys LoadSettings uses for the local database, but from the Pump* rows;
        // the password is the decrypted value and no waitBeforeConnect entry is added.
        hs[DBConst.dbType] = PumpSourceType.ToString();
        hs[DBConst.srvLocation] = PumpDBServerLocation;
        hs[DBConst.dbName] = PumpDBName;
        hs[DBConst.login] = PumpDBLogin;
        hs[DBConst.psw] = PumpDBPassword;
        return hs;
      }
    }
    //////////////////////////////////////////////////////////////////////////
    /// SMTP
    /// URL сервера SMTP
    public string SMTPSrv
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SmtpSrv);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SmtpSrv);

          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// Список адресов отправки уведомлений разделенных ;
    public string EMailAddressTo
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailTo);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailTo);

          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// Адрес, с которого отправляются уведомления
    public string EMailAddressFrom
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailFrom);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return "";
          return (string)val;
        }
      }
      set // не должна использоваться!!!
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailFrom);

          row[SyncConst.ScaleMgrConfig.Value] = value;
        }
      }
    }
    /// <summary>
    /// Время, по истечении которого сообщение может быть отправлено 
    /// повторно, сек
    /// </summary>
    public int EMailMessageRepeatTime
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = 
            scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailMessageRepeatTime);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // DBNull or empty text gives 60, the same default MakeMailConfigFile writes to the
          // settings file.
          if(val is DBNull || val.ToString() == "") 
            return 60;
          return Convert.ToInt32(val);
        }
      }
      set // не должна использоваться!!!
      {
        // Checked before the lock is taken; 0 is allowed.
        if(value < 0)
          throw new ArgumentOutOfRangeException("value of EMailMessageRepeatTime");
        lock(scaleMgrConfig)
        {
          DataRow row =
            scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailMessageRepeatTime);

          row[SyncConst.ScaleMgrConfig.Value] = value.ToString();
        }
      }
    }

    /// <summary>
    /// Gets or sets the type of the sync start.
    /// </summary>
    /// <value>The type of the sync start.</value>
    public SyncStartType SyncStartType
    {
      get 
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SyncStartType);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          // A DBNull or empty value defaults to FullCheck; SaveSyncStartType stores the enum name
          // that Enum.Parse reads back here.
          if(val is DBNull || ((string)val).Length == 0) 
            return SyncStartType.FullCheck;
          return (SyncStartType)Enum.Parse(typeof(SyncStartType), (string)val, true);
        }
      }
    }

    /// <summary>
    /// Resets the sync dirs.
    /// </summary>
    public void ResetSyncDirs()
    {
      lock(baseMediator)
      {
        // обновляем все — все таблицы!!! за 1 команду
        int contr = 0; // счетчик построения запроса
        // contr counts processed keys so " or " goes between filter terms and "," between names
        // but not after the last. With keys A and B the filter is "DirName='A' or DirName='B'" and
        // the log text ends "A,B...".
        string whExpr = ""; // выражение для where
        // Each key of this table names one directory whose update number is reset; Hashtable
        // enumeration order is unspecified, so the order of names in the filter and message can
        // vary.
        Hashtable areaHt = DBConst.GetSAreaQueries();
        string mtext = CultureStrings.DataSyncDirUNClear;
        foreach(DictionaryEntry de in areaHt)
        {
          if(contr != 0)
            whExpr += " or ";
          whExpr += string.Format("{0}='{1}'", 
            SyncConst.DataSyncDirs.DirName, de.Key.ToString());
          mtext += de.Key.ToString();
          if(contr < areaHt.Count-1)
            mtext += ",";
          contr ++;
        }
        mtext += "...";
        Hashtable updTab = new Hashtable();
        updTab[SyncConst.DataSyncDirs.UpdateNum] = "0";

        //пишем в лог, что сейчас удаляем таблицы
        Log.Write(mtext, Log.MessageType.EventML, 
          MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.DataSyncDirUNCleared));
        // All matching rows get UpdateNum "0" in one command.
        baseMediator.ModifyDir(SyncConst.DataSyncDirs.TableName, 
          updTab, whExpr);

        Log.Write(CultureStrings.DataSyncDirUNCleared, Log.MessageType.EventML, 
          MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.DataSyncDirUNCleared));
        // Afterwards the start type DirsCleanedCheck is saved both in the database and in memory.
        SaveSyncStartType(SyncStartType.DirsCleanedCheck);
      }
    }

    /// <summary>
    /// Resets the pump dirs.
    /// </summary>
    public void ResetPumpDirs()
    {
      // Same steps as ResetSyncDirs but on the pump directory table and its PumpUpdateNum column;
      // the log entries reuse the DataSyncDirUNCleared event code.
      lock(baseMediator)
      {
        // обновляем все — все таблицы!!! за 1 команду
        int contr = 0; // счетчик построения запроса
        string whExpr = ""; // выражение для where
        Hashtable areaHt = DBConst.GetSAreaQueries();
        string mtext = CultureStrings.DataPumpDirUNClear;
        foreach(DictionaryEntry de in areaHt)
        {
          if(contr != 0)
            whExpr += " or ";
          whExpr += string.Format("{0}='{1}'", 
            SyncConst.DataPumpDirs.DirName, de.Key.ToString());
          mtext += de.Key.ToString();
          if(contr < areaHt.Count-1)
            mtext += ",";
          contr ++;
        }
        mtext += "...";
        Hashtable updTab = new Hashtable();
        updTab[SyncConst.DataPumpDirs.PumpUpdateNum] = "0";

        //пишем в лог, что сейчас удаляем таблицы
        Log.Write(mtext, Log.MessageType.EventML, 
          MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.DataSyncDirUNCleared));
        baseMediator.ModifyDir(SyncConst.DataPumpDirs.TableName, 
          updTab, whExpr);

        Log.Write(CultureStrings.DataPumpDirUNCleared, Log.MessageType.EventML, 
          MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.DataSyncDirUNCleared));
        SaveSyncStartType(SyncStartType.DirsCleanedCheck);
      }
    }

    /// <summary>
    /// Saves the type of the sync start.
    /// </summary>
    /// <param name="startType">Type of the start.</param>
    public void SaveSyncStartType(SyncStartType startType)
    {
      lock(baseMediator)
      {
        Hashtable newParam = new Hashtable();
        // The value is passed to ModifyDir already wrapped in single quotes, e.g.
        // 'DirsCleanedCheck', while the in-memory row below gets the bare name.
        newParam[SyncConst.ScaleMgrConfig.Value] = string.Format(
          "'{0}'", startType);
        string wExpr = string.Format(
          "{0}='{1}'", 
          SyncConst.ScaleMgrConfig.Key,
          SyncConst.ScaleMgrConfig.SyncStartType);
        // Writes straight to the database, outside SaveSettings and without a transaction of its
        // own.
        baseMediator.ModifyDir(SyncConst.ScaleMgrConfig.TableName, 
          newParam, wExpr);
        //теперь обновим свойство в памяти
        DataRow row = 
          scaleMgrConfig.Rows.Find(
          SyncConst.ScaleMgrConfig.SyncStartType);
        // Keeps the in-memory row in step so SyncStartType returns the new value without a reload;
        // the row must exist.
        row[SyncConst.ScaleMgrConfig.Value] = startType.ToString();
      }
    }

    /// <summary>
    /// Метод возвращает участки для заданного набора или все (если передали 
    /// пустую строку, или 0)
    /// </summary>
    /// <param name="areaToLoad">Идентификаторы участков</param>
    /// <returns>Коллекция заполненная парами ID - имя участка</returns>
    /// <remarks>
    /// Формат передачи списка участков, следующий : 'id1','id2','id3',...
    /// В обычном случае в хранилище участок с заданным id только один
    /// </remarks>
    public SortedList LoadSalesArea(string areaToLoad)
    {
      lock(baseMediator)
      {
        SortedList res = new SortedList();
        
        areaToLoad = areaToLoad.Trim();

        // выражение для фильтрации
        string selExpr = string.Format("{0} in ('{1}') and {2}=0", 
          SyncConst.SArea.SAreaID,
          areaToLoad,
          SyncConst.DelFlagField);

        // если задано конкретное значение участка то сузим результат только до него
        if(areaToLoad == "" || areaToLoad == "0")
          selExpr = "";

        // With "" or "0" the filter is empty, so every area, deleted ones included, is returned;
        // otherwise the input goes between single quotes unchanged, so "2" gives "in ('2')" plus
        // the deleted-flag condition.
        DataTable dt = baseMediator.GetDir(
          SyncConst.SArea.TableName,
          selExpr, 
          SyncConst.SArea.SAreaID, // тоже просто мусор чтобы сортировка отключилась
          "",
          false);

        // копируем в результирующий набор
        foreach(DataRow dr in dt.Rows)
        {
          // SortedList.Add throws ArgumentException on a duplicate SAreaID, and the result is
          // ordered by that key.
          res.Add(dr[SyncConst.SArea.SAreaID], dr[SyncConst.SArea.SAreaName]);
        }
        return res;
      }
    }
    /// <summary>
    /// Метод возвращает отделы для указанного участка
    /// </summary>
    /// <param name="loadAll">Если true загружаем все отделы, если false только те 
    /// что не помечены как удаленные</param>
    /// <returns>Отделы магазина</returns>
    public DataTable LoadScaleSDept(bool loadAll)
    {
      lock(baseMediator)
      {
        string whExpr = "";
        // With loadAll true the filter stays empty, so deleted departments are included.
        if(!loadAll)
        {
          whExpr = string.Format(
            "{0}=0",
            SyncConst.DelFlagField);
        }
        return baseMediator.GetDir(
          SyncConst.ScaleSDept.TableName,
          whExpr, 
          SyncConst.ScaleSDept.SDeptName, 
          "",
          false);    
      }
    }
    
    /// <summary>
    /// Загружает весы
    /// </summary>
    /// <returns>Набор весов с указанием отделов/участков и статусов</returns>
    public DataTable LoadScales()
    {
      lock(baseMediator)
      {
        IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
        // The left join keeps scales without a department, whose department name and area come
        // back as DBNull; "' ' as" ScaleInfo adds a placeholder column to fill later.
        string tmp = string.Format(
          "select {2},{0}.{3},{4},{5},{6},{7},{8},{9},{10},{1}.{11},{1}.{12},{13},' ' as {14},{15} " +
          "from {0} left join {1} on {0}.{16}={1}.{17}", 
          SyncConst.Scale.TableName,
          SyncConst.ScaleSDept.TableName,
          SyncConst.Scale.ScaleID,
          SyncConst.Scale.SDeptID,
          SyncConst.Scale.ScaleName,
          SyncConst.Scale.ScaleModel,
          SyncConst.Scale.PortType,
          SyncConst.Scale.PortNumber,
          SyncConst.Scale.PortAddress,
          SyncConst.Scale.ScaleError,
          SyncConst.Scale.IsActive,
          SyncConst.ScaleSDept.SDeptName,
          SyncConst.ScaleSDept.SAreaID,
          SyncConst.Scale.ErrorNum,
          SyncConst.Scale.ScaleInfo,
          SyncConst.Scale.LastSyncTime,
          SyncConst.Scale.SDeptID,
          SyncConst.ScaleSDept.SDeptID);
        DataTable res = execCmd.GetDir(tmp);
        // The computed column comes back read-only; it is made writable and given ScaleError's
        // MaxLength so values written into it are limited to the same length.
        res.Columns[SyncConst.Scale.ScaleInfo].ReadOnly = false; // чтобы работал .MaxLenght при заполнении
        res.Columns[SyncConst.Scale.ScaleInfo].MaxLength = 
          res.Columns[SyncConst.Scale.ScaleError].MaxLength;
        res.Columns.Add(SyncConst.Scale.ScaleFriendlyName);
        DeviceInfo[] di = DeviceInfo.GetDevices(DeviceType.Scale);
        // Each scale's model is matched against the installed scale drivers by DeviceName; the
        // first match supplies the friendly name, and with no match the column stays DBNull.
        foreach(DataRow dr in res.Rows)
        {
          foreach(DeviceInfo info in di)
            if(info.DeviceDriver.DeviceName == (string)dr[SyncConst.Scale.ScaleModel])
            {
              dr[SyncConst.Scale.ScaleFriendlyName] = 
                info.DeviceDriver.DeviceFriendlyName;
              break;
            }
        }
        return res;
      }
    }
    /// <summary>
    /// Количество весов в хранилище
    /// </summary>
    public int ScalesCount
    {
      get 
      {
        lock(baseMediator)
        {
          IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
          // count(*) over the whole scale table, inactive scales included.
          object res = execCmd.GetScalar(
            "select count(*) from "+SyncConst.Scale.TableName);
          return Convert.ToInt32(res);
        }
      }
    }
    /// Набор столбцов по умолчанию отображаемых в Grid списка весов
    public ColumnInfo[] ScaleColumnInfoDefault
    {
      get 
      {
        // Eight columns, all visible, with default widths in the order shown; ScaleColumnInfo
        // returns this list when no layout is stored.
        ArrayList arr = new ArrayList();
        arr.Add(new ColumnInfo(
          SyncConst.Scale.ScaleName, true, 250));
        arr.Add(new ColumnInfo(SyncConst.Scale.ScaleInfo, true, 300));
        arr.Add(new ColumnInfo(SyncConst.Scale.ScaleError, true, 200));
        arr.Add(new ColumnInfo(SyncConst.Scale.IsActive, true, 70));
        arr.Add(new ColumnInfo(SyncConst.ScaleSDept.SDeptName, true, 200));
        arr.Add(new ColumnInfo(SyncConst.Scale.ScaleFriendlyName, true, 150));
        arr.Add(new ColumnInfo(SyncConst.Scale.PortNumber, true, 170));
        arr.Add(new ColumnInfo(SyncConst.Scale.LastSyncTime, true, 140));

        return (ColumnInfo[])arr.ToArray(typeof(ColumnInfo));
      }
    }

    /// <summary>
    /// Сохраняет набор да/нет для каждого поля таблицы, ширину и значение
    /// </summary>
    /// <param name="colInfoList"></param>
    public void SaveScaleGridLayout(ColumnInfo[] colInfoList)
    {
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      // Updates only the ScaleColumnsParam row; the new value is bound as a query parameter rather
      // than placed in the SQL text.
      string ins = string.Format(
        "update {1} set {2}={0}{2} where {3}='{4}'",
        QueryParam.ParamsPref,
        SyncConst.ScaleMgrConfig.TableName,
        SyncConst.ScaleMgrConfig.Value,
        SyncConst.ScaleMgrConfig.Key,
        SyncConst.ScaleMgrConfig.ScaleColumnsParam
      );

      QueryParamCollection par = new QueryParamCollection();
      par.Add(new QueryParam(
        SyncConst.ScaleMgrConfig.TableName, 
        SyncConst.ScaleMgrConfig.Value, 
        SyncConst.ScaleMgrConfig.Value));

      PrepQuery prep = new PrepQuery(ins, par);

      // The private setter first serializes the layout into the in-memory row; that row's value is
      // then bound to the query.
      ScaleColumnInfo = colInfoList;

      lock(scaleMgrConfig)
      {
        DataRow updRow = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleColumnsParam);

        prep.Parameters.SetValue(SyncConst.ScaleMgrConfig.Value,
          updRow[SyncConst.ScaleMgrConfig.Value]);
      }

      lock(baseMediator)
      {
        // Writes this one row directly to the database without waiting for SaveSettings.
        execCmd.ExecuteNonQuery(prep);
      }
    }

    /// <summary>
    /// Получает или устанавливает список столбцов, колонок в Gris 
    /// у ScaleManager
    /// </summary>
    public ColumnInfo[] ScaleColumnInfo
    {
      get
      {
        lock(scaleMgrConfig)
        {
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleColumnsParam);
          object val = row[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            return ScaleColumnInfoDefault;

          // The stored form is name:Visible:width entries joined by ';', e.g.
          // "ScaleName:True:250;IsActive:False:70".
          string allcolstr = Convert.ToString(val).Trim();
          if(allcolstr.Length == 0)
            return ScaleColumnInfoDefault;

          ArrayList list = new ArrayList();
          string[] allcolumns = allcolstr.Split(';');
          foreach(string oneColumnStr in allcolumns)
          {
            // name:Yes/No:width
            string[] oneColumn = oneColumnStr.Split(':');
            // An entry without exactly three parts throws MPException; Convert.ToBoolean and
            // Convert.ToInt32 throw on bad flag or width text.
            if(oneColumn.Length != 3)
              throw new MPException(CultureStrings.ColumnInfoInvalid);
            list.Add(new ColumnInfo(oneColumn[0],
              Convert.ToBoolean(oneColumn[1]),
              Convert.ToInt32(oneColumn[2])));
          }

          return (ColumnInfo[])list.ToArray(typeof(ColumnInfo));
        }
      }
      private set
      {
        lock(scaleMgrConfig)
        {
          string all = "";
          for(int i = 0; i < value.Length; i++)
          {
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in the getter parses
            // back; ';' goes between entries only.
            all += string.Format("{0}:{1}:{2}",
              value[i].Name,
              value[i].Visible,
              value[i].Width);
            if(i < value.Length-1)
              all += ";";
          }
          DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ScaleColumnsParam);
          row[SyncConst.ScaleMgrConfig.Value] = all;
        }
      }
    }
    /// <summary>
    /// Возвращает список весов для заданного УЧАСТКА. Если задается 0, 
    /// то, для всех участков.
    /// </summary>
    /// <param name="sareaID">Идентификатор</param>
    /// <returns></returns>
    public DataTable GetSAreaActiveScales(int sareaID)
    {
      // Selects the IDs of active scales (IsActive=1) in non-deleted departments of the
      // non-deleted area whose SAreaID equals the parameter.
      string tmpStr = string.Format(
        "select {4} from {1},{2},{3} where {1}.{5}={0}{5} and {1}.{6}=0 and {1}.{5}={3}.{7} and {3}.{6}=0 and {2}.{8}={1}.{9} and {10}=1",
        QueryParam.ParamsPref,
        SyncConst.ScaleSDept.TableName,
        SyncConst.Scale.TableName, 
        SyncConst.ScaleSArea.TableName, 
        SyncConst.Scale.ScaleID,
        SyncConst.ScaleSDept.SAreaID, 
        SyncConst.DelFlagField,
        SyncConst.ScaleSArea.SAreaID,
        SyncConst.Scale.SDeptID,
        SyncConst.ScaleSDept.SDeptID,
        SyncConst.Scale.IsActive);
      QueryParamCollection par = new	QueryParamCollection();		
      par.Add(new QueryParam(
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.SAreaID,
        SyncConst.ScaleSDept.SAreaID,
        sareaID
        ));		
			
      PrepQuery pQS = new PrepQuery(tmpStr, par);
      lock(baseMediator)
      {		
        return baseMediator.GetDir(
          pQS,
          false);
      }
    }
    /// <summary>
    /// Возвращает список весов для заданного ОТДЕЛА
    /// </summary>
    /// <param name="sdeptID">Идентификатор отдела</param>
    /// <returns></returns>
    public DataTable GetSDeptActiveScales(int sdeptID)
    {
      // Selects the IDs of active scales of the given department, requiring the department and its
      // area to be non-deleted.
      string tmpStr = string.Format(
        "select {4} from {1},{2},{3} where {1}.{5}={0}{5} and {6}=1 and {1}.{5}={2}.{7} " +
        "and {2}.{8}=0 and {3}.{9}={2}.{10} and {3}.{8}=0",
        QueryParam.ParamsPref,
        SyncConst.Scale.TableName,
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSArea.TableName,
        SyncConst.Scale.ScaleID,
        SyncConst.Scale.SDeptID,
        SyncConst.Scale.IsActive,
        SyncConst.ScaleSDept.SDeptID,
        SyncConst.DelFlagField,
        SyncConst.ScaleSArea.SAreaID,
        SyncConst.ScaleSDept.SAreaID);
      QueryParamCollection par = new	QueryParamCollection();		
      par.Add(new QueryParam(
        SyncConst.Scale.TableName,
        SyncConst.Scale.SDeptID,
        SyncConst.Scale.SDeptID,
        sdeptID
        ));		
			
      PrepQuery pQS = new PrepQuery(tmpStr, par);
      lock(baseMediator)
      {		
        return baseMediator.GetDir(
          pQS,
          false);
      }
    }
    /// <summary>
    /// Время последнего выполнения архивации
    /// </summary>
    public DateTime ArcOperLastTime
    {
      get 
      {
        DataRow scMgrDR = null;
        object val = null;
        lock(scaleMgrConfig)
        {
          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcLastOperTime);
          val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          // DBNull gives new DateTime(0), the smallest DateTime value; otherwise the text is
          // parsed with DateTimeHelper.LogToDate, the counterpart of the ToLogDate used in the
          // setter.
          if(val is DBNull) 
            return new DateTime(0);
          return DateTimeHelper.LogToDate((string)val);
        }
      }
      set
      {
        DataRow scMgrDR = null;
        lock(scaleMgrConfig)
        {
          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcLastOperTime);
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = DateTimeHelper.ToLogDate(value);
        }
      }
    }
    // параметры периодического выполнения архивации
    public ScheduleParam ArcScheduleParam
    {
      get 
      {
        ScheduleParam pm = new ScheduleParam();

        DataRow scMgrDR = null;
        lock(scaleMgrConfig)
        {
          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcDayStartFrom);
          // Each of the five schedule rows has its own default: a missing start date or start time
          // becomes DateTime.Now, StartAtDay and PeriodVal become 1, PeriodTp NONE. Convert.ToByte
          // throws OverflowException above 255.
          object val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            pm.DayStartFrom = DateTime.Now;
          else
            pm.DayStartFrom = DateTimeHelper.LogToDate((string)val);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcStartAtTime);
          val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            pm.StartAtTime = DateTime.Now;
          else
            pm.StartAtTime = DateTimeHelper.LogToDate((string)val);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcStartAtDay);
          val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            pm.StartAtDay = 1;
          else
            pm.StartAtDay = Convert.ToByte(val);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcPeriodType);
          val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            pm.PeriodTp = PeriodType.NONE;
          else
            pm.PeriodTp = (PeriodType)Convert.ToInt32(val);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcPeriodVal);
          val = scMgrDR[SyncConst.ScaleMgrConfig.Value];
          if(val is DBNull) 
            pm.PeriodVal = 1;
          else
            pm.PeriodVal = Convert.ToByte(val);

          return pm;
        }
      }
      set
      {
        DataRow scMgrDR = null;
        lock(scaleMgrConfig)
        {
          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcDayStartFrom);
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = DateTimeHelper.ToLogDate(value.DayStartFrom);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcStartAtTime);
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = DateTimeHelper.ToLogDate(value.StartAtTime);

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcStartAtDay);
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = value.StartAtDay.ToString();

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcPeriodType);
          // PeriodTp is stored as its integer value, which the getter casts back to the enum.
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = ((int)value.PeriodTp).ToString();

          scMgrDR = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.ArcPeriodVal);
          scMgrDR[SyncConst.ScaleMgrConfig.Value] = value.PeriodVal.ToString();
        }
      }
    }
    /// <summary>
    /// Перезагружает данные по весам заданного отдела
    /// Удаляет все товары и отделы и заносит фак-во отдела (absent)
    /// </summary>
    /// <param name="sdeptID">Идентификатор отдела</param>
    public void ReloadSDept(int sdeptID)
    {
      // для обновления списка отделов
      QueryParamCollection par = null;
      string tmpQS = "";

      // Marks one department for reload with REOnly.
      tmpQS = string.Format(
        "update {1} set {2}={3} where {4}={0}{4}",
        QueryParam.ParamsPref,
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.ReloadData,
        (int)SDeptReloadType.REOnly,
        SyncConst.ScaleSDept.SDeptID);
      par = new QueryParamCollection();
      par.Add(new QueryParam(
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.SDeptID,
        SyncConst.ScaleSDept.SDeptID, 
        sdeptID));
      PrepQuery pQS = new PrepQuery(tmpQS, par);

      // для обновления самих весов
      tmpQS = string.Format(
        "update {1} set {2}={3} where {4}={0}{4}",
        QueryParam.ParamsPref,
        SyncConst.Scale.TableName,
        SyncConst.Scale.ScaleStatus,
        (int)ScaleStatus.Supported,
        SyncConst.Scale.SDeptID);
      par = new QueryParamCollection();
      par.Add(new QueryParam(
        SyncConst.Scale.TableName,
        SyncConst.Scale.SDeptID,
        SyncConst.Scale.SDeptID, 
        sdeptID));
      PrepQuery pQScale = new PrepQuery(tmpQS, par);

      bool isLocalTran = false;
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      lock(baseMediator)
      {
        try
        {
          // Same nesting rule as SaveScaleSDept: only a transaction begun here is committed or
          // rolled back, so both updates succeed or fail together, or follow the caller's
          // transaction.
          if(!baseMediator.InTransaction())
          {
            baseMediator.BeginTransaction();
            isLocalTran = true;
          }
          // The department flag is set first, then the status of every scale of that department.
          execCmd.ExecuteNonQuery(pQS);
          execCmd.ExecuteNonQuery(pQScale);
          
          if(isLocalTran)
          {
            baseMediator.EndTransaction(true);
          }
        }
        catch(Exception)
        {
          if(isLocalTran)
          {
            baseMediator.EndTransaction(false);
          }
          throw;
        }
      }
    }
    /// <summary>
    /// Перезагружает данные по весам во всех отделах заданного участка
    /// </summary>
    /// <param name="sareaID">Идентификатор участка</param>
    public void ReloadSArea(int sareaID)
    {
      // для обновления списка отделов
      QueryParamCollection par = null;
      string tmpQS = "";

      tmpQS = string.Format(
        "update {1} set {2}={3} where {4}={0}{4}",
        QueryParam.ParamsPref,
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.ReloadData,
        (int)SDeptReloadType.REOnly,
        SyncConst.ScaleSDept.SAreaID);
      par = new QueryParamCollection();
      par.Add(new QueryParam(
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.SAreaID,
        SyncConst.ScaleSDept.SAreaID, 
        sareaID));
      PrepQuery pQS = new PrepQuery(tmpQS, par);

      // для обновления самих весов
      tmpQS = string.Format(
        "update {1} set {3}={4} where {5} in (select {6} from {2} where {7}={0}{7})",
        QueryParam.ParamsPref,
        SyncConst.Scale.TableName,
        SyncConst.ScaleSDept.TableName,
        SyncConst.Scale.ScaleStatus,
        (int)ScaleStatus.Supported,
        SyncConst.Scale.SDeptID,
        SyncConst.ScaleSDept.SDeptID,
        SyncConst.ScaleSDept.SAreaID);
      // The scale update finds scales through a subquery on the department table with no
      // deleted-flag filter, so every scale whose department belongs to the area is reset.
      par = new QueryParamCollection();
      par.Add(new QueryParam(
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.SAreaID,
        SyncConst.ScaleSDept.SAreaID, 
        sareaID));
      PrepQuery pQScale = new PrepQuery(tmpQS, par);
      bool isLocalTran = false;
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      lock(baseMediator)
      {
        try
        {
          if(!baseMediator.InTransaction())
          {
            baseMediator.BeginTransaction();
            isLocalTran = true;
          }
          execCmd.ExecuteNonQuery(pQS);
          execCmd.ExecuteNonQuery(pQScale);

          if(isLocalTran)
          {
            baseMediator.EndTransaction(true);
          }
        }
        catch(Exception)
        {
          if(isLocalTran)
          {
            baseMediator.EndTransaction(false);
          }
          throw;
        }
      }
    }
    /// <summary>
    /// Загружает всю таблицу. Актуально для dirToLoad, содержащих SAreaID
    /// </summary>
    /// <param name="dirName">Имя таблицы</param>
    public DataTable GetDir(string dirName)
    {
      lock(baseMediator)
      {
        // Returns the whole table through the mediator's single-argument GetDir.
        return baseMediator.GetDir(dirName);
      }
    }

    /// <summary>
    /// Проверяет на использование IP-адреса в весах, параметры веса
    /// </summary>
    /// <param name="scale">Данные для проверки</param>
    /// <returns>True - этот IP-адрес свободен, False - занят</returns>
    public bool CheckIPAddress(Scale scale)
    {
      lock(baseMediator)
      {
        IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
        // Counts other scales (different ScaleID) of the same model with TCPIP port type and the
        // same PortAddress; zero means free. A scale of another model on the same address does not
        // count.
        string tmp = string.Format(
          "select count(*) from {1} where {2}!={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}='{6}'",
          QueryParam.ParamsPref,
          SyncConst.Scale.TableName, 
          SyncConst.Scale.ScaleID, 
          SyncConst.Scale.PortAddress, 
          SyncConst.Scale.ScaleModel,
          SyncConst.Scale.PortType,
          (int)PortType.TCPIP);
        QueryParamCollection pr = new QueryParamCollection();
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID,scale.ScaleID));
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.PortAddress, SyncConst.Scale.PortAddress,scale.PortAddress));
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.ScaleModel, SyncConst.Scale.ScaleModel,scale.ScaleModelName));
        PrepQuery pQS = new PrepQuery(tmp, pr);
        return Convert.ToInt32(execCmd.GetScalar(pQS)) == 0;
      }
    }

    /// <summary>
    /// Проверяет на использование параметров COM-порта для весов, если 
    /// параметры порта используются в других весах, тогда возвращает false
    /// </summary>
    /// <param name="scale">Данные для проверки</param>
    /// <returns>True - эти параметры COM-порта свободны, False - заняты</returns>
    public bool CheckCOMParam(Scale scale)
    {
      lock(baseMediator)
      {
        IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
        // The same check for COM ports on PortNumber; again only scales of the same model count,
        // and the scale's own row is excluded by ScaleID.
        string tmp = string.Format(
          "select count(*) from {1} where {2}!={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}={6}",
          QueryParam.ParamsPref,
          SyncConst.Scale.TableName, 
          SyncConst.Scale.ScaleID, 
          SyncConst.Scale.PortNumber, 
          SyncConst.Scale.ScaleModel,
          SyncConst.Scale.PortType,
          (int)PortType.COM);
        QueryParamCollection pr = new QueryParamCollection();
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID,scale.ScaleID));
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.PortNumber, SyncConst.Scale.PortNumber,scale.PortNumber));
        pr.Add(new QueryParam(SyncConst.Scale.TableName,
          SyncConst.Scale.ScaleModel, SyncConst.Scale.ScaleModel,scale.ScaleModelName));
        PrepQuery pQS = new PrepQuery(tmp, pr);
        return Convert.ToInt32(execCmd.GetScalar(pQS)) == 0;
      }
    }

    // метод обращается к БД для проверки а не удален ли тот отдел для 
    // которого пришли данные
    /// <summary>
    /// Проверяет существует ли необходимый отдел
    /// </summary>
    /// <param name="sdeptID"></param>
    public bool IsSDeptSupported(int sdeptID)
    {
      QueryParamCollection pr = null;
      string tmp = "";
      // SalesArea is read before the mediator lock is taken.
      string slist = this.SalesArea;
      string areaWhExpr = "";
      if(slist.Length > 0 && slist != "0")
      {
        areaWhExpr = string.Format(
          " and {0} in ({1}) ", 
          SyncConst.ScaleSArea.SAreaID,
          NormalizeIdList(slist));
      }
      // Counts the department only if it is not deleted and its area is a non-deleted area, within
      // the SalesArea list when one is set; any count above 0 returns true.
      tmp = string.Format(
        "select count(*) from {1} where {3}={0}{3} and {4}=0 and {5} in (select {6} from {2} where {4}=0 {7})" ,
        QueryParam.ParamsPref,
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSArea.TableName, 
        SyncConst.ScaleSDept.SDeptID,
        SyncConst.DelFlagField,
        SyncConst.ScaleSDept.SAreaID,
        SyncConst.ScaleSArea.SAreaID,
        areaWhExpr);
      pr = new QueryParamCollection();
      pr.Add(new QueryParam(
        SyncConst.ScaleSDept.TableName, 
        SyncConst.ScaleSDept.SDeptID, 
        SyncConst.ScaleSDept.SDeptID, 
        sdeptID));
      PrepQuery pQS = new PrepQuery(tmp, pr);
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;

      lock(baseMediator)
      {
        return Convert.ToInt32(execCmd.GetScalar(pQS)) > 0;
      }
    }
    /// <summary>
    /// Отключает весы для которых участки больше не используются
    /// </summary>
    private void UnMapScalesIfNeeded()
    {
      string whExpr = "";
      string slist = this.SalesArea;
      // With no list or "0", no area restriction applies, so no scale is detached.
      if(slist.Length == 0 || slist == "0")
        return;
      whExpr = string.Format(" {0}.{1} in ({2}) and ", 
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSDept.SAreaID,
        NormalizeIdList(slist));

      QueryParamCollection pms = new QueryParamCollection();
      // Detaches scales whose department is not a live department of a live listed area: status
      // Supported, SDeptID null, IsActive 0, default ErrorNum and ScaleError set to the not-mapped
      // text. E.g. with SalesArea "2,5" a scale in a department of area 3 is detached; scales
      // without a department are left alone.
      string uptScale = string.Format(
        "update {1} set {4}={5},{6}=null,{7}=0,{8}={9},{10}={0}{10} "+
        "where {6} is not null and {6} not in " + 
        "(select {11} from {2},{3} where {12} {2}.{13}={3}.{14} and {2}.{15}=0 and {3}.{15}=0)",
        QueryParam.ParamsPref,
        SyncConst.Scale.TableName,
        SyncConst.ScaleSDept.TableName,
        SyncConst.ScaleSArea.TableName,
        SyncConst.Scale.ScaleStatus,
        (int)ScaleStatus.Supported,
        SyncConst.Scale.SDeptID,
        SyncConst.Scale.IsActive,
        SyncConst.Scale.ErrorNum,
        Scale.DefaultScaleErrorID,
        SyncConst.Scale.ScaleError,
        SyncConst.ScaleSDept.SDeptID,
        whExpr,
        SyncConst.ScaleSDept.SAreaID,
        SyncConst.ScaleSArea.SAreaID,
        SyncConst.DelFlagField
        );
      pms.Add(new QueryParam(SyncConst.Scale.TableName, 
        SyncConst.Scale.ScaleError, 
        SyncConst.Scale.ScaleError,
        CultureStrings.ErrorScalesNotMapped));
      PrepQuery pQS = new PrepQuery(uptScale, pms);
      IMPDbCommandExecuter execCmd = (IMPDbCommandExecuter)baseMediator;
      // Runs without its own lock or transaction; SaveSettings calls it while holding the mediator
      // lock and, when asked, inside its transaction.
      execCmd.ExecuteNonQuery(pQS);
    }

    // сохраняет в текстовый файл данные по подключению к SMTP серверу и 
    // почтового ящика
    private void MakeMailConfigFile()
    {
      // Reads scaleMgrConfig without locking it; LoadSettings and SaveSettings call this while
      // holding the mediator lock.
      DataRow row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.SmtpSrv);
      string val = "";
      object valObj = null;
      valObj = row[SyncConst.ScaleMgrConfig.Value];
      if(!(valObj is DBNull)) 
        val = (string)valObj;
      else
        val = "";
      // Each mail value is written to the settings file, with DBNull written as an empty string.
      FileSettings.SetParameter("SMTPServer", val, false, "");

      row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailFrom);
      valObj = row[SyncConst.ScaleMgrConfig.Value];
      if(!(valObj is DBNull)) 
        val = (string)valObj;
      else
        val = "";
      FileSettings.SetParameter("EMailFrom", val, false, "");

      row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailTo);
      valObj = row[SyncConst.ScaleMgrConfig.Value];
      if(!(valObj is DBNull)) 
        val = (string)valObj;
      else
        val = "";
      FileSettings.SetParameter("EMailTo", val, false, "");
      
      row = scaleMgrConfig.Rows.Find(SyncConst.ScaleMgrConfig.EmailMessageRepeatTime);
      // The repeat time row is created if missing, so the table gains a row that the next
      // SaveSettings stores.
      if(row == null)
      {
        row = scaleMgrConfig.NewRow();
        row[SyncConst.ScaleMgrConfig.Key] = SyncConst.ScaleMgrConfig.EmailMessageRepeatTime;
        scaleMgrConfig.Rows.Add(row);
      }
      valObj = row[SyncConst.ScaleMgrConfig.Value];
      // A freshly created row has a DBNull value, so the default "60" is written for it.
      if(valObj != null && !(valObj is DBNull)) 
        val = (string)valObj;
      else
        val = "60";
      FileSettings.SetParameter("EMailMessageRepeatTime", val, false, "");
    }

    #region private methods

    /// <summary>
    /// Returns the existing row for key or adds one holding defaultValue; ScaleHaltReloadCycles
    /// calls it while holding the scaleMgrConfig lock.
    /// </summary>
    private DataRow AddRowToScaleMgrConfigIfNeed(string key, string defaultValue)
    {
      // no rows => add it
      DataRow row = scaleMgrConfig.Rows.Find(key);
      if(row == null)
      {
        row = scaleMgrConfig.NewRow();
        row[SyncConst.ScaleMgrConfig.Key] = key;
        row[SyncConst.ScaleMgrConfig.Value] = defaultValue;
        scaleMgrConfig.Rows.Add(row);
      }
      return row;
    }

    private string FindInScaleMgrConfig(string key, string defaultValue)
    {
      // An existing row whose value is DBNull still yields defaultValue; any other value is
      // returned through ToString.
      DataRow row = AddRowToScaleMgrConfigIfNeed(key, defaultValue);
      object val = row[SyncConst.ScaleMgrConfig.Value];
      if(val is DBNull) 
        return defaultValue;
      return val.ToString();
    }

    // приводит список идентификаторов, разделенных запятыми, к списку целых чисел
    private static string NormalizeIdList(string idList)
    {
      // Parses each comma-separated part as a base-10 integer and rejoins them, e.g. " 2, 5 ,07"
      // gives "2,5,7". A non-numeric or empty part throws, so only integers reach the SQL built
      // from the result.
      string[] parts = idList.Split(',');
      for(int i = 0; i < parts.Length; i++)
        parts[i] = Convert.ToInt32(parts[i].Trim(), 10).ToString();
      return string.Join(",", parts);
    }

    #endregion

    /// <summary>
    /// Stores grid column data
    /// </summary>
    public class ColumnInfo
    {
      /// <summary>
      /// Plain mutable holder for one grid column; ScaleColumnInfo serializes Name, Visible and
      /// Width as name:Visible:width.
      /// </summary>
      string name;
      bool visible;
      int width;
      public ColumnInfo(string name, bool visible, int width)
      {
        this.name = name;
        this.visible = visible;
        this.width = width;
      }
      public string Name
      {
        get { return name; }
        set { name = value; }
      }
      public bool Visible
      {
        get { return visible; }
        set { visible = value; }
      }
      public int Width
      {
        get { return width; }
        set { width = value; }
      }

    }
  }
}
