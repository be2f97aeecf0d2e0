using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Приёмник журнала в текстовый файл: каталог Log рядом с программой, файл по имени
	/// программы (ИмяПрограммы.log). Файл открывается на каждую запись и сразу закрывается,
	/// поэтому его можно читать и удалять во время работы. Когда файл дорастает до
	/// максимального размера (или вызван SplitLog), он переименовывается в
	/// ИмяПрограммы_ггггММдд_ччммсс.log и начинается новый; архивные файлы старше
	/// LogSavePeriodDays дней удаляются.
	/// </summary>
	public class FileLog : ILogWriter
	{
		/// <summary>Максимальный размер файла по умолчанию - 10 Мб.</summary>
		public const int DefaultMaxFileSize = 10 * 1024 * 1024;

		private const string LogDirName = "Log";
		private const string LogExtension = ".log";

		private readonly object syncRoot = new object();
		private readonly string directory;
		private readonly string baseName;
		private readonly int maxFileSize;
		private int logSavePeriodDays = 0;

		/// <summary>
		/// Файл журнала с размером по умолчанию.
		/// </summary>
		public FileLog() : this(DefaultMaxFileSize)
		{
		}

		/// <summary>
		/// Файл журнала с указанным максимальным размером.
		/// </summary>
		/// <param name="maxFileSize">Максимальный размер файла в байтах; 0 и меньше - по умолчанию</param>
		public FileLog(int maxFileSize)
			: this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogDirName), ProgramName(), maxFileSize)
		{
		}

		internal FileLog(string directory, string baseName, int maxFileSize)
		{
			this.directory = directory;
			this.baseName = baseName;
			this.maxFileSize = maxFileSize > 0 ? maxFileSize : DefaultMaxFileSize;
		}

		/// <summary>
		/// Сколько дней хранить архивные файлы журнала; 0 - хранить всегда.
		/// </summary>
		public int LogSavePeriodDays
		{
			get { return this.logSavePeriodDays; }
			set { this.logSavePeriodDays = value < 0 ? 0 : value; }
		}

		/// <summary>
		/// Полное имя текущего файла журнала.
		/// </summary>
		internal string FileName
		{
			get { return Path.Combine(this.directory, this.baseName + LogExtension); }
		}

		#region ILogWriter
		public void Write(Log.MessageType inputLogLevel,
			string methodName,
			string fileName,
			int lineNumber,
			string message,
			Assembly asmCalledFrom,
			object extInfo)
		{
			string line = FormatLine(DateTime.Now, inputLogLevel, methodName, fileName, lineNumber, message);
			byte[] data = Encoding.UTF8.GetBytes(line);

			lock (this.syncRoot)
			{
				Directory.CreateDirectory(this.directory);
				string current = this.FileName;
				FileInfo info = new FileInfo(current);
				if (info.Exists && info.Length > 0 && info.Length + data.Length > this.maxFileSize)
				{
					this.Archive();
				}
				using (FileStream stream = new FileStream(current, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
				{
					stream.Write(data, 0, data.Length);
				}
			}
		}

		public void Close()
		{
			// файл не держится открытым между записями
		}

		public void SplitLog()
		{
			lock (this.syncRoot)
			{
				FileInfo info = new FileInfo(this.FileName);
				if (info.Exists && info.Length > 0)
				{
					this.Archive();
				}
			}
		}
		#endregion

		/// <summary>
		/// Строка журнала: время, тип, поток, метод, текст (и место в исходном тексте, если известно).
		/// </summary>
		internal static string FormatLine(DateTime time, Log.MessageType type, string methodName, string fileName, int lineNumber, string message)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(time.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			sb.Append('\t');
			sb.Append(Log.TypeName(type));
			sb.Append('\t');
			sb.Append(System.Threading.Thread.CurrentThread.ManagedThreadId);
			sb.Append('\t');
			sb.Append(methodName);
			if (fileName != null && fileName.Length > 0)
			{
				sb.Append(" (");
				sb.Append(Path.GetFileName(fileName));
				sb.Append(':');
				sb.Append(lineNumber);
				sb.Append(')');
			}
			sb.Append('\t');
			sb.Append(message);
			sb.Append(Environment.NewLine);
			return sb.ToString();
		}

		/// <summary>
		/// Переименовать текущий файл в архивный и удалить устаревшие архивы.
		/// Вызывается под syncRoot.
		/// </summary>
		private void Archive()
		{
			string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
			string target = Path.Combine(this.directory, this.baseName + "_" + stamp + LogExtension);
			int n = 1;
			while (File.Exists(target))
			{
				target = Path.Combine(this.directory, this.baseName + "_" + stamp + "_" + n + LogExtension);
				n++;
			}
			File.Move(this.FileName, target);

			if (this.logSavePeriodDays > 0)
			{
				DateTime border = DateTime.Now.AddDays(-this.logSavePeriodDays);
				foreach (string old in Directory.GetFiles(this.directory, this.baseName + "_*" + LogExtension))
				{
					try
					{
						if (File.GetLastWriteTime(old) < border)
						{
							File.Delete(old);
						}
					}
					catch (Exception)
					{
						// занятый файл удалится в следующий раз
					}
				}
			}
		}

		private static string ProgramName()
		{
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null)
			{
				return entry.GetName().Name;
			}
			string name = AppDomain.CurrentDomain.FriendlyName;
			if (name == null || name.Length == 0)
			{
				return "QuaneRen";
			}
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				name = name.Replace(c, '_');
			}
			if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
			{
				name = name.Substring(0, name.Length - 4);
			}
			return name;
		}
	}
}
