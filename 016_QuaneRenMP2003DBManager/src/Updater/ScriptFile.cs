/*
 * Keeps database scripts in an XML file loaded into a typed ScriptDataset. Update scripts are
 * keyed by engine type, version and system type, and schema scripts by engine type, order and
 * system type; the file can also hold one mask. Open loads the whole file, and each editing method
 * checks that the file is open and writable, changes the dataset and rewrites the whole file at
 * once. Script bodies and mask data are written through CryptValue and read back through
 * UncryptValue of one shared Crypt instance. Keys are matched on the ToString text of enums and
 * versions, so the file stores names rather than numbers.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Mask;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	public class ScriptFile
	{
		/// <summary>
		/// The only mask kind written; its name goes into maskType.
		/// </summary>
		private enum MaskType
		{
			Default=1
		}
		
		ScriptDataset dbDataset;
		string fileName;
		bool isReadOnly = true;
		/// <summary>
		/// Static, so all ScriptFile instances share it.
		/// </summary>
		static Crypt crypter = new Crypt();

		#region Constructors
		public ScriptFile()
		{
		}

		public ScriptFile(string name, bool readOnly)
		{
			Open( name, readOnly );
		}
		#endregion
		#region Managment methods
		/// <summary>
		/// Throws if a file is already open or the file is missing, so Close must come before
		/// opening another. With readOnly true, every add, clear, delete and mask-setting method
		/// throws.
		/// </summary>
		public void Open(string name, bool readOnly)
		{
			if (IsOpened)
				throw new System.IO.IOException(CultureStrings.FileAlreadyOpen);

			if(!File.Exists(name))
				throw new IOException( string.Format(CultureStrings.FileNotFound, name));
			dbDataset = new ScriptDataset();
			dbDataset.ReadXml( name );

			this.isReadOnly = readOnly;
			this.fileName = name;
		}

		/// <summary>
		/// Overwrites name with an empty dataset and does not open it.
		/// </summary>
		public static void CreateFile( string name )
		{
			ScriptDataset dbDataset = new ScriptDataset();
			dbDataset.WriteXml( name );
		}

		/// <summary>
		/// Only drops the in-memory data. Nothing is written, because each edit has already saved.
		/// </summary>
		public void Close()
		{
			if (!IsOpened) 
				return;
			dbDataset = null;
		}


		#endregion

		#region Add-Delete methods
		/// <summary>
		/// Adds or replaces: an existing row for the key gets the new script and type, otherwise a
		/// new row is added first. The whole file is then rewritten.
		/// </summary>
		public void AddScript( ScriptUpdateKey key, string script, ScriptType scriptType )
		{
			CheckIsOpened();
			CheckIsReadonly();
		
			ScriptDataset.DBScriptsRow dr = Find( key);

			if(dr==null)
			{
				dr = dbDataset.DBScripts.NewDBScriptsRow();
				dr.dbType = key.dbType.ToString();
				dr.dbVersion = key.dbVersion.ToString();
				dr.systemType = key.systemType.ToString();
				dr.Script = "";
				dbDataset.DBScripts.AddDBScriptsRow(dr);
			}

			dr.Script = crypter.CryptValue( script );
			dr.scriptType = scriptType.ToString();
			dr.EndEdit();
			dbDataset.WriteXml( fileName );
		}

		/// <summary>
		/// Adds or replaces the same way as the update overload. The integer order is compared
		/// directly, and there is no script type.
		/// </summary>
		public void AddScript( ScriptSchemaKey key, string script)
		{
			CheckIsOpened();
			CheckIsReadonly();
		
			ScriptDataset.DBSchemaScriptRow dr = Find( key);

			if(dr==null)
			{
				dr = dbDataset.DBSchemaScript.NewDBSchemaScriptRow();
				dr.dbType = key.dbType.ToString();
				dr.scriptOrder = key.scriptOrder;
				dr.systemType = key.systemType.ToString();
				dr.script = "";
				dbDataset.DBSchemaScript.AddDBSchemaScriptRow(dr);
			}

			dr.script = crypter.CryptValue( script );
			dr.EndEdit();
			dbDataset.WriteXml( fileName );
		}
		#endregion

		#region Read methods
		public bool HasKey( ScriptUpdateKey key)
		{
			CheckIsOpened();
			ScriptDataset.DBScriptsRow dr = Find( key );
			return dr!=null;
		}
		public bool HasKey( ScriptSchemaKey key)
		{
			CheckIsOpened();
			ScriptDataset.DBSchemaScriptRow dr = Find( key );
			return dr!=null;
		}

		/// <summary>
		/// Throws ArgumentException when the key is absent. The key fields are copied from the key,
		/// not the row, and the script type is parsed ignoring case.
		/// </summary>
		public ScriptUpdateVal GetScript( ScriptUpdateKey key )
		{
			CheckIsOpened();
			ScriptDataset.DBScriptsRow dr = Find( key );
			if(dr==null)
			{
				string msg = string.Format(CultureStrings.UpdateScriptItemNotFound, key.systemType.ToString(), key.dbType, key.dbVersion);
				throw new ArgumentException(msg);
			}
				
			ScriptUpdateVal val;

			val.dbType = key.dbType;
			val.dbVersion = key.dbVersion;
			val.systemType = key.systemType;
			val.script = crypter.UncryptValue( dr.Script );
			val.scriptType = (ScriptType)Enum.Parse( typeof(ScriptType), dr.scriptType, true);

			return val;
		}

		public ScriptSchemaVal GetScript( ScriptSchemaKey key)
		{
			CheckIsOpened();
			ScriptDataset.DBSchemaScriptRow dr = Find( key );
			if(dr==null)
			{
				string msg = string.Format(CultureStrings.SchemaScriptItemNotFound, key.systemType.ToString(), key.dbType, key.scriptOrder);
				throw new ArgumentException(msg);
			}

			ScriptSchemaVal val;
			val.dbType = key.dbType;
			val.scriptOrder = key.scriptOrder;
			val.systemType = key.systemType;
			val.script = crypter.UncryptValue( dr.script );

			return val;
		}

		/// <summary>
		/// Returns every update script in row order, whatever its system or engine. An unknown name
		/// in any row makes Enum.Parse throw.
		/// </summary>
		public ScriptUpdateVal[] GetScriptUpdateList()
		{
			CheckIsOpened();
			
			ScriptUpdateVal[] scriptValList = new ScriptUpdateVal[dbDataset.DBScripts.Count];
			for(int i = 0; i<scriptValList.Length; i++)
			{
				ScriptDataset.DBScriptsRow dr = dbDataset.DBScripts[i];
				ScriptUpdateVal val;

				val.dbType = (QuaneRen.MP2003.Globals.DBType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.DBType), dr.dbType, true);
				val.dbVersion = new BaseVersion( dr.dbVersion.ToString() );
				val.systemType = (QuaneRen.MP2003.Globals.SystemType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.SystemType), dr.systemType, true);
				val.script = crypter.UncryptValue( dr.Script);
				val.scriptType = (ScriptType)Enum.Parse( typeof(ScriptType), dr.scriptType, true);
				scriptValList[i] = val;
			}
			return scriptValList;
		}

		/// <summary>
		/// Returns every schema script in row order, unfiltered and unsorted; DBUpdater sorts its
		/// own filtered list.
		/// </summary>
		public ScriptSchemaVal[] GetScriptSchemaList()
		{
			CheckIsOpened();
			
			ScriptSchemaVal[] scriptValList = new ScriptSchemaVal[dbDataset.DBSchemaScript.Count];
			for(int i = 0; i<scriptValList.Length; i++)
			{
				ScriptDataset.DBSchemaScriptRow dr = dbDataset.DBSchemaScript[i];
				ScriptSchemaVal val;

				val.dbType = (QuaneRen.MP2003.Globals.DBType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.DBType), dr.dbType, true);
				val.scriptOrder = dr.scriptOrder;
				val.systemType = (QuaneRen.MP2003.Globals.SystemType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.SystemType), dr.systemType, true);
				val.script = crypter.UncryptValue( dr.script);
				scriptValList[i] = val;
			}
			return scriptValList;
		}

		/// <summary>
		/// The first pass counts matching rows to size the array exactly, and the second fills it,
		/// so both conditions must stay identical. Matching compares exact ToString text,
		/// case-sensitively. No match yields an empty array, which UpdateBase treats as nothing to
		/// do.
		/// </summary>
		public ScriptUpdateVal[] GetScriptUpdateList( QuaneRen.MP2003.Globals.SystemType sysType, QuaneRen.MP2003.Globals.DBType dbType)
		{
			CheckIsOpened();
			int cnt = 0;
			foreach(ScriptDataset.DBScriptsRow dr in dbDataset.DBScripts)
			{
				if(dr.dbType == dbType.ToString() && dr.systemType == sysType.ToString())
				cnt++;
			}
			ScriptUpdateVal[] scriptValList = new ScriptUpdateVal[cnt];
			int i=0;
			foreach(ScriptDataset.DBScriptsRow dr in dbDataset.DBScripts)
			{
				
				ScriptUpdateVal val;
				if(dr.dbType == dbType.ToString() && dr.systemType == sysType.ToString())
				{
					val.dbType = dbType;
					val.dbVersion = new BaseVersion( dr.dbVersion.ToString() );
					val.systemType = (QuaneRen.MP2003.Globals.SystemType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.SystemType), dr.systemType, true);
					val.script = crypter.UncryptValue( dr.Script);
					val.scriptType = (ScriptType)Enum.Parse( typeof(ScriptType), dr.scriptType, true);
					scriptValList[i] = val;
					i++;
				}
			}
			return scriptValList;
		}

		/// <summary>
		/// Uses the same two-pass count-then-fill scheme as GetScriptUpdateList, on the schema
		/// table.
		/// </summary>
		public ScriptSchemaVal[] GetScriptSchemaList(QuaneRen.MP2003.Globals.SystemType sysType, QuaneRen.MP2003.Globals.DBType dbType)
		{
			CheckIsOpened();
			
			int cnt = 0;
			foreach(ScriptDataset.DBSchemaScriptRow dr in dbDataset.DBSchemaScript)
			{
				if(dr.dbType == dbType.ToString() && dr.systemType == sysType.ToString())
					cnt++;
			}
			ScriptSchemaVal[] scriptValList = new ScriptSchemaVal[cnt];
			int i=0;
			foreach(ScriptDataset.DBSchemaScriptRow dr in dbDataset.DBSchemaScript)
			{
				ScriptSchemaVal val;
				if(dr.dbType == dbType.ToString() && dr.systemType == sysType.ToString())
				{
					val.dbType = dbType;
					val.scriptOrder = dr.scriptOrder;
					val.systemType = (QuaneRen.MP2003.Globals.SystemType)Enum.Parse( typeof(QuaneRen.MP2003.Globals.SystemType), dr.systemType, true);
					val.script = crypter.UncryptValue( dr.script);
					scriptValList[i] = val;
					i++;
				}
			}
			return scriptValList;
		}
		#endregion

		#region Erase methods
		/// <summary>
		/// Empties every table, mask included; ClearScripts below keeps the mask.
		/// </summary>
		public void Clear()
		{
			CheckIsOpened();
			CheckIsReadonly();
			dbDataset.Clear();
			dbDataset.WriteXml( fileName );
		}

		public void ClearScripts()
		{
			CheckIsOpened();
			CheckIsReadonly();
			dbDataset.DBScripts.Clear();
			dbDataset.DBSchemaScript.Clear();
			dbDataset.WriteXml( fileName );
		}

		public void ClearUpdateScripts()
		{
			CheckIsOpened();
			CheckIsReadonly();
			dbDataset.DBScripts.Clear();
			dbDataset.WriteXml( fileName );
		}

		public void ClearSchemaScripts()
		{
			CheckIsOpened();
			CheckIsReadonly();
			dbDataset.DBSchemaScript.Clear();
			dbDataset.WriteXml( fileName );
		}

		/// <summary>
		/// An absent key returns without writing the file.
		/// </summary>
		public void Delete( ScriptUpdateKey key )
		{
			CheckIsOpened();
			CheckIsReadonly();
			
			ScriptDataset.DBScriptsRow dr = Find( key);

			if(dr==null)
				return;

			dbDataset.DBScripts.RemoveDBScriptsRow(dr);
			dbDataset.WriteXml( fileName );
		}

		public void Delete( ScriptSchemaKey key )
		{
			CheckIsOpened();
			CheckIsReadonly();
			
			ScriptDataset.DBSchemaScriptRow dr = Find( key);

			if(dr==null)
				return;

			dbDataset.DBSchemaScript.RemoveDBSchemaScriptRow(dr);
			dbDataset.WriteXml( fileName );
		}
		#endregion
		#region Properties
		public bool IsOpened
		{
			get{ return dbDataset!=null; }
		}

		public bool IsReadOnly
		{
			get{ return isReadOnly; }
		}
		#endregion
		#region Work with keys
		/// <summary>
		/// Scans linearly and returns the first match. AddScript never adds a second row for an
		/// existing key, so edits through this class leave at most one match.
		/// </summary>
		private ScriptDataset.DBScriptsRow Find(ScriptUpdateKey key)
		{
			foreach(ScriptDataset.DBScriptsRow dr in dbDataset.DBScripts.Rows)
			{
				if( key.dbType.ToString()==dr.dbType && 
					key.dbVersion.ToString()==dr.dbVersion && 
					key.systemType.ToString()==dr.systemType)
					return dr;
			}
			return null;
		}

		private ScriptDataset.DBSchemaScriptRow Find(ScriptSchemaKey key)
		{
			foreach(ScriptDataset.DBSchemaScriptRow dr in dbDataset.DBSchemaScript.Rows)
			{
				if( key.dbType.ToString()==dr.dbType && 
					key.scriptOrder==dr.scriptOrder && 
					key.systemType.ToString()==dr.systemType)
					return dr;
			}
			return null;
		}

		#endregion

		#region Mask read-write
		public bool IsMaskExists
		{
			get
			{
				this.CheckIsOpened();
				return (dbDataset.Mask.Rows.Count >0);
			}
		}

		public void SetMask(string maskFileName)
		{
			this.CheckIsOpened();
			this.CheckIsReadonly();

			MaskDataset maskDataset = new MaskDataset();
			maskDataset.ReadXml(maskFileName);
			// перезапишем файл маски
			SetMask(maskDataset);
		}

		/// <summary>
		/// Serialises the mask dataset to XML text, passes it through CryptValue and stores it as
		/// the single Mask row, replacing any earlier row.
		/// </summary>
		public void SetMask(MaskDataset maskDataset)
		{
			this.CheckIsOpened();
			this.CheckIsReadonly();

			dbDataset.Mask.Clear();
			StringWriter writer = new StringWriter();
			XmlWriter xmlWriter = XmlWriter.Create(writer);
			maskDataset.WriteXml(xmlWriter);
			xmlWriter.Flush();
			xmlWriter.Close();

			ScriptDataset.MaskRow maskRow = dbDataset.Mask.NewMaskRow();
			maskRow.maskType = MaskType.Default.ToString();
			maskRow.maskData = crypter.CryptValue(writer.ToString());

			dbDataset.Mask.Rows.Add(maskRow);
			dbDataset.WriteXml(this.fileName);
		}


		/// <summary>
		/// Returns null when no mask is stored and reads only the first row. IgnoreSchema loads the
		/// data into MaskDataset's own typed tables and skips any inline schema.
		/// </summary>
		public MaskDataset GetMask()
		{
			this.CheckIsOpened();
			// если записи нет, то вернем null
			if(dbDataset.Mask.Rows.Count == 0)
				return null;

			ScriptDataset.MaskRow maskRow = (ScriptDataset.MaskRow)dbDataset.Mask.Rows[0];

			MaskDataset maskDataset = new MaskDataset();
			StringReader stringReader = new StringReader(crypter.UncryptValue(maskRow.maskData));
			XmlReader reader = XmlReader.Create(stringReader);
			maskDataset.ReadXml(reader, XmlReadMode.IgnoreSchema);
			return maskDataset;
		}


		public void ClearMask()
		{
			this.CheckIsOpened();
			this.CheckIsReadonly();

			dbDataset.Mask.Clear();
			dbDataset.WriteXml(this.fileName);
		}
		#endregion
	
		#region private methods
		/// <summary>
		/// Guards every read and edit; IsOpened means the dataset is loaded.
		/// </summary>
		private void CheckIsOpened()
		{
			if (!IsOpened)
				throw new IOException(CultureStrings.FileNotOpen);
		}

		/// <summary>
		/// Guards every method that changes the dataset and rewrites the file.
		/// </summary>
		private void CheckIsReadonly()
		{
			if (IsReadOnly)
				throw new IOException(CultureStrings.FileOpenForRead);
		}

		#endregion
	}
}
