using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer
{
	/// <summary>
	/// Abstract class for initializing xml settings files
	/// </summary>
	public abstract class SettingsFileInitializer
	{
		#region Settings File Name
		private string fileName;
		#endregion

		#region Abstract Members
		/// <summary>
		/// Saves default settings
		/// </summary>
		protected abstract void SaveDefaultSettings();
		/// <summary>
		/// Tries to read settings from file
		/// </summary>
		/// <param name="filePath">Full file path</param>
		protected abstract void TryInitFile(string filePath);
		/// <summary>
		/// Creates new xml file
		/// </summary>
		/// <param name="path">Path to created file</param>
		protected abstract void CreateNewFile(string path);
		#endregion

		#region Initialize Methods
		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="fileName">Settings file name</param>
		protected SettingsFileInitializer(string fileName)
		{
			if (fileName == null)
			{
				throw new ArgumentNullException("fileName");
			}

			this.fileName = fileName;
		}

		/// <summary>
		/// Handles settings file absence
		/// </summary>
		protected virtual void OnSettingsFileAbsence()
		{
		}

		/// <summary>
		/// Handles settings file renaming
		/// </summary>
		protected virtual void OnFileRenaming(string newFileName)
		{
		}

		/// <summary>
		/// Initalizes settings from xml file
		/// </summary>
		public virtual void Initialize()
		{
			// BaseDirectory ends with a directory separator, so the file name is appended
			// directly; the same string must match the full paths returned by Directory.GetFiles.
			string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			//Getting file names in directory.
			List<string> filesInDirectory = new List<string>(Directory.GetFiles(currentDirectory));

			//If there are no settings file then creates it and saves default settings to it
			if (!filesInDirectory.Contains(currentDirectory + fileName))
			{
				// A missing file is created and read before defaults are saved, so TryInitFile
				// runs on a freshly created file and is not guarded by the corruption handling
				// below.
				CreateNewFile(currentDirectory + fileName);
				TryInitFile(currentDirectory + fileName);
				Log.Write(
					string.Format(CultureStrings.FileSettingsWasAbsentNewFileWasCreated, fileName),
					Log.MessageType.Warning,
					this);
				// Defaults are saved only after the warning is logged, and OnSettingsFileAbsence
				// runs last so overrides see the saved defaults.
				SaveDefaultSettings();
				OnSettingsFileAbsence();
			}
			else
			{
				// Any exception while reading an existing file is treated as corruption: the file
				// is set aside and replaced with defaults.
				try
				{
					TryInitFile(currentDirectory + fileName);
				}
				catch (Exception e)
				{
					Log.Write(
						new Exception(CultureStrings.SettingsFileIsCorrupted, e),
						Log.MessageType.Error,
						this);
					// After renaming, fileName keeps the original name, so later calls to
					// Initialize work on the newly created default file.
					RenameFile();
				}
			}
		}
		#endregion

		#region Renaming File
		/// <summary>
		/// Renames settings file in case if it is corrupted
		/// </summary>
		private void RenameFile()
		{
			string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			string suffix = "~";
			// Tildes are prepended until the name is unused; for example, with "~s.xml" taken,
			// "s.xml" becomes "~~s.xml".
			string newFileName = suffix + fileName;
			//Getting file names in directory.
			List<string> filesInDirectory = new List<string>(Directory.GetFiles(currentDirectory));
			//Choosing filename by adding ~ to the beginning of Name
			while (filesInDirectory.Contains(currentDirectory + newFileName))
			{
				newFileName = suffix + newFileName;
			}

			//Renaming file
			File.Move(currentDirectory + fileName, currentDirectory + newFileName);
			Log.Write(string.Format(CultureStrings.CorruptedFileRenamed, newFileName),
				Log.MessageType.Warning,
				this);

			// fileName keeps the original name, so defaults are written to a new file under that
			// name while the damaged file keeps the tilde name. OnFileRenaming receives the
			// tilde name.
			//Creating new settings file
			CreateNewFile(AppDomain.CurrentDomain.BaseDirectory + fileName);
			SaveDefaultSettings();
			OnFileRenaming(newFileName);
		}
		#endregion
	}
}
