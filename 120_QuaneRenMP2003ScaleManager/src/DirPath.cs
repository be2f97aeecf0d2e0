/*
 * Shows a folder picker opened at the given path and keeps the chosen folder only when the user
 * confirms with OK. On cancel, SelectedPath keeps its earlier value, which is an empty string
 * until the first confirmed choice.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Выбор папки (база dBASE IV - папка с файлами .dbf).
	/// </summary>
	public class DirPath
	{
		private string selectedPath = "";

		public string SelectedPath
		{
			get { return selectedPath; }
		}

		public DialogResult Execute(string path)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = CultureStrings.DirPathSelect;
				dialog.SelectedPath = path;
				DialogResult result = dialog.ShowDialog();
				if (result == DialogResult.OK)
					selectedPath = dialog.SelectedPath;
				return result;
			}
		}
	}
}
