/*
 * Saves and reads sync action profiles as XML through SAMgrProfileDataset. Save copies a key/value
 * table and two DataTables, holding actions and action fields, into the dataset's three tables and
 * writes them to a file. The Load overloads read a file back and turn its parameter rows into a
 * Hashtable. ProfileList does the same for each .xml file in a directory. Each public method logs
 * any exception that escapes it and then rethrows it.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DBManager.SyncProfile
{
	public class ActionProfile
	{
		public static void Save(string path, Hashtable profParam, DataTable profAction, DataTable profActionFields)
		{
			try
			{
				SAMgrProfileDataset saMgrProfDataset = new SAMgrProfileDataset();

				// Keys and values go through Convert.ToString, so a value of 5 is saved as "5" and
				// is read back as a string.
				foreach(DictionaryEntry de in profParam)
				{
					saMgrProfDataset.SAMGRACTIONPROF.AddSAMGRACTIONPROFRow
						(Convert.ToString(de.Key), Convert.ToString(de.Value));
				}

				foreach(DataRow row in profAction.Rows)
				{
					saMgrProfDataset.SAMGRACTION.AddSAMGRACTIONRow
					(
						Convert.ToInt32(row[SyncConst.SAMgrAction.ActionID]), 
						(string)row[SyncConst.SAMgrAction.ActionName], 
						Convert.ToInt16(row[SyncConst.SAMgrAction.IsActive]),
						Convert.ToInt32(row[SyncConst.UpdateNumField]),
						Convert.ToInt16(row[SyncConst.DelFlagField])
					);
				}

				foreach(DataRow row in profActionFields.Rows)
				{
					// The delete flag comes before the update number here but after it in the
					// action rows, because the arguments follow each generated Add row signature.
					saMgrProfDataset.SAMGRACTIONFIELDS.AddSAMGRACTIONFIELDSRow
					(
						Convert.ToInt32(row[SyncConst.SAMgrActionFields.ActionID]),
						(string)row[SyncConst.SAMgrActionFields.DirName],
						(string)row[SyncConst.SAMgrActionFields.FieldName],
						Convert.ToInt16(row[SyncConst.DelFlagField]),
						Convert.ToInt32(row[SyncConst.UpdateNumField])
					);

				}

				// The file is written only after every row has converted, so a failed cast leaves
				// the target file unwritten.
				saMgrProfDataset.WriteXml(path);
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				throw;
			}
		}

		public static void Load(string path, out Hashtable profParam, out DataTable profAction,
			out DataTable profActionFields)
		{
			try
			{
				SAMgrProfileDataset saMgrProfDataset = new SAMgrProfileDataset();

				saMgrProfDataset.ReadXml(path);

				profParam = ProfParam(saMgrProfDataset);
				// The returned tables belong to the loaded dataset and stay attached to it.
				profAction = saMgrProfDataset.SAMGRACTION;
				profActionFields = saMgrProfDataset.SAMGRACTIONFIELDS;
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				throw;
			}
		}

		public static Hashtable Load(string path)
		{
			try
			{
				SAMgrProfileDataset saMgrProfDataset = new SAMgrProfileDataset();

				saMgrProfDataset.ReadXml(path);

				return ProfParam(saMgrProfDataset);
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				throw;
			}
		}

		public static Hashtable ProfileList(string dirPath)
		{
			try
			{
				string[]		files;
				Hashtable		filesList = new Hashtable();

				// Only the top directory is searched, not its subdirectories.
				files = Directory.GetFiles(dirPath, "*.xml");
				foreach(string prof in files)
				{
					SAMgrProfileDataset		saMgrProfDataset = new SAMgrProfileDataset();
					
					try
					{
						saMgrProfDataset.ReadXml(prof);
					}
					catch(Exception ex)
					{
						// A file that cannot be read is logged and left out of the result instead
						// of failing the whole listing.
						Log.Write(ex);
						continue;
					}
				
					Hashtable		param = new Hashtable();

					foreach(SAMgrProfileDataset.SAMGRACTIONPROFRow row in saMgrProfDataset.SAMGRACTIONPROF)
					{
						param[row.KEY] = row.VALUE;
					}

					// The key is the bare file name, so the path dir/a.xml gives the key "a.xml".
					string[] fileParts = prof.Split(Path.DirectorySeparatorChar);
					string fileName = fileParts[fileParts.Length - 1];

					filesList[fileName] = param;
				}

				return filesList;
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				throw;
			}
		}

		/// <summary>
		/// When the same KEY appears in more than one row, the last row read wins.
		/// </summary>
		private static Hashtable ProfParam(SAMgrProfileDataset profile)
		{
			Hashtable		profParam;

			profParam = new Hashtable();
			foreach(SAMgrProfileDataset.SAMGRACTIONPROFRow row in profile.SAMGRACTIONPROF)
			{
				profParam[row.KEY] = row.VALUE;
			}

			return profParam;
		}
	}
}
