/*
 * Tests the shared core helpers: the Log dispatcher with its writers and the rolling FileLog,
 * SafeThread's start, stop and end reporting, and the Guid, date, file settings, XML ini and IPv4
 * helpers. Log keeps one process-wide writer list, and these tests add to it without removing.
 * Each test therefore logs a fresh GUID text and looks only for its own entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using Xunit;

namespace QuaneRen.Globals.Tests
{
	public class CoreTests
	{
		#region helpers
		/// <summary>
		/// Records each call as level number|method|message|extInfo, with an empty last field when
		/// extInfo is null.
		/// </summary>
		private class RecordingWriter : ILogWriter
		{
			public readonly List<string> Entries = new List<string>();

			public void Write(Log.MessageType inputLogLevel, string methodName, string fileName, int lineNumber,
				string message, Assembly asmCalledFrom, object extInfo)
			{
				lock (this.Entries)
				{
					this.Entries.Add((int)inputLogLevel + "|" + methodName + "|" + message + "|" + (extInfo == null ? "" : extInfo.ToString()));
				}
			}

			public void Close()
			{
			}

			public void SplitLog()
			{
			}
		}

		/// <summary>
		/// A distinct type, so an entry can be addressed to it and not to RecordingWriter by writer
		/// type.
		/// </summary>
		private class OtherWriter : RecordingWriter
		{
		}

		private class LoopThread : SafeThread
		{
			public readonly ManualResetEvent Entered = new ManualResetEvent(false);

			protected override void ThreadProc()
			{
				this.Entered.Set();
				// Polls stopEvent every 10 ms, so the thread ends soon after a stop is asked;
				// Entered tells the test the body has started.
				while (!this.stopEvent.WaitOne(10, false))
				{
				}
			}
		}

		private class FailingThread : SafeThread
		{
			protected override void ThreadProc()
			{
				// Throws from the thread body, so EndEvent has to report an error end carrying
				// this exception.
				throw new InvalidOperationException("boom");
			}
		}

		private static string NewTempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "coretests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
		#endregion

		[Fact]
		public void LogEntryReachesRegisteredWriterWithCallerAndSender()
		{
			RecordingWriter writer = new RecordingWriter();
			Log.AddWriterToList(writer);
			string text = "core-" + Guid.NewGuid().ToString("N");

			Log.Write(text, Log.MessageType.WARNING, "sender");

			// Other tests' writers and entries share the Log, so the entry is found by its unique
			// text.
			string entry = writer.Entries.Find(delegate(string e) { return e.Contains(text); });
			Assert.NotNull(entry);
			Assert.StartsWith((int)Log.MessageType.Warning + "|", entry);
			Assert.Contains("CoreTests.LogEntryReachesRegisteredWriterWithCallerAndSender", entry);
			Assert.EndsWith("|sender", entry);
		}

		[Fact]
		public void LogWithWriterTypesReachesOnlyThoseWriters()
		{
			RecordingWriter plain = new RecordingWriter();
			OtherWriter other = new OtherWriter();
			Log.AddWriterToList(plain);
			Log.AddWriterToList(other);
			string text = "core-" + Guid.NewGuid().ToString("N");

			// Only writers of the listed types get the entry: other receives it and plain does
			// not.
			Log.Write(text, Log.MessageType.TraceEvent, null, new Type[] { typeof(OtherWriter) });

			Assert.Contains(other.Entries, delegate(string e) { return e.Contains(text); });
			Assert.DoesNotContain(plain.Entries, delegate(string e) { return e.Contains(text); });
		}

		[Fact]
		public void FileLogWritesEntryAndRollsOverAtMaxSize()
		{
			string dir = NewTempDir();
			try
			{
				FileLog fileLog = new FileLog(dir, "test", 2000);
				Log.AddWriterToList(fileLog);
				string first = "first-" + Guid.NewGuid().ToString("N");
				Log.Write(new ApplicationException(first));

				string content = File.ReadAllText(fileLog.FileName);
				Assert.Contains(first, content);
				Assert.Contains("\tError\t", content);

				// Запись, с которой файл превысит предел, уходит в новый файл, старый - в архив.
				string second = "second-" + Guid.NewGuid().ToString("N") + new string('x', 2500);
				// Written straight to the FileLog instead of through Log. The checks below require
				// that the current file holds only this entry and that exactly one test_*.log
				// archive exists.
				fileLog.Write(Log.MessageType.Information, "M", null, 0, second, null, null);

				Assert.DoesNotContain(first, File.ReadAllText(fileLog.FileName));
				Assert.Contains(second, File.ReadAllText(fileLog.FileName));
				Assert.Single(Directory.GetFiles(dir, "test_*.log"));
			}
			finally
			{
				// The list is reset to one default FileLog, so nothing writes to the temporary
				// folder after it is deleted.
				Log.ClearWritersList();
				Log.AddWriterToList(new FileLog());
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void SafeThreadStartsAndStopsReportingNormalEnd()
		{
			LoopThread thread = new LoopThread();
			ManualResetEvent ended = new ManualResetEvent(false);
			SafeThread.EndEventArgs endArgs = null;
			thread.EndEvent += delegate(object sender, SafeThread.EndEventArgs args)
			{
				endArgs = args;
				ended.Set();
			};

			thread.Start();
			Assert.True(thread.IsThreadRunning());
			Assert.True(thread.Entered.WaitOne(5000, false));
			Assert.Throws<InvalidOperationException>(delegate { thread.Start(); });

			// AsyncStop returns without waiting; the EndEvent handler signals once the thread has
			// really ended.
			thread.AsyncStop();
			Assert.True(ended.WaitOne(5000, false));
			Assert.False(thread.IsThreadRunning());
			Assert.False(endArgs.IsErr);
			Assert.Null(endArgs.Exception);
		}

		[Fact]
		public void SafeThreadReportsExceptionFromThreadProc()
		{
			FailingThread thread = new FailingThread();
			ManualResetEvent ended = new ManualResetEvent(false);
			SafeThread.EndEventArgs endArgs = null;
			thread.EndEvent += delegate(object sender, SafeThread.EndEventArgs args)
			{
				endArgs = args;
				ended.Set();
			};

			thread.Start();
			Assert.True(ended.WaitOne(5000, false));
			Assert.True(endArgs.IsErr);
			Assert.IsType<InvalidOperationException>(endArgs.Exception);
			Assert.False(thread.IsThreadRunning());
		}

		[Fact]
		public void GuidSplitsIntoTwoInt64AndBack()
		{
			Guid guid = Guid.NewGuid();
			long part1, part2;
			// A Guid's 16 bytes fit exactly into two 8-byte longs, so the split loses nothing.
			GuidHelper.ToInt64(guid, out part1, out part2);
			Assert.Equal(guid, GuidHelper.ToGuid(part1, part2));
		}

		[Fact]
		public void LogDateIsFourteenDigitsAndRoundTrips()
		{
			DateTime time = new DateTime(2024, 5, 1, 13, 45, 7, 999);
			// Milliseconds are dropped: the 999 ms are not among the 14 digits, so the parsed time
			// equals the input without them.
			string logDate = DateTimeHelper.ToLogDate(time);
			Assert.Equal("20240501134507", logDate);
			Assert.Equal(new DateTime(2024, 5, 1, 13, 45, 7), DateTimeHelper.LogToDate(logDate));
			// Dashed text is not the 14-digit format, and month 13 makes LogToDate throw
			// FormatException.
			Assert.False(DateTimeHelper.IsFormatCorrect("2024-05-01"));
			Assert.Throws<FormatException>(delegate { DateTimeHelper.LogToDate("20241301000000"); });
		}

		[Fact]
		public void FileSettingsSavesAndReloadsParameters()
		{
			string dir = NewTempDir();
			try
			{
				string path = Path.Combine(dir, "settings.xml");
				FileSettings.Init(path);
				Assert.False(FileSettings.IsSettingsExist());
				FileSettings.SetParameter("port", 7575);
				FileSettings.SetParameter("psw", "secret", true, "");
				// Setting port again replaces 7575 with 7878; the reload below sees only the later
				// value.
				FileSettings.SetParameter("port", 7878);

				FileSettings.Init(path);
				Assert.True(FileSettings.IsSettingsExist());
				Assert.Equal(7878, FileSettings.GetInt("port"));
				Assert.Equal("secret", FileSettings.GetString("psw"));
				// GetInt with a default returns it for an absent key; GetString without a default
				// throws ArgumentException.
				Assert.Equal(5, FileSettings.GetInt("absent", 5));
				Assert.False(FileSettings.IsParameterExist("absent"));
				Assert.Throws<ArgumentException>(delegate { FileSettings.GetString("absent"); });
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void XmlIniFileRoundTripsSectionsThroughStream()
		{
			XmlIniFile file = new XmlIniFile();
			// Sections are addressed through RootSection, as RootName followed by the section
			// name.
			file.RootSection = XmlIniFile.RootName + "Band";
			file.WriteInt32("SizeX", 42);
			file.WriteBool("Fill", true);
			file.WriteChar("Sep", '\t');
			file.WriteSingle("Size", 8.25f);
			file.WriteBinary("Data", new byte[] { 1, 2, 3 });
			file.WriteString("Child0", "Label");

			MemoryStream stream = new MemoryStream();
			file.UpdateFile(stream);
			stream.Position = 0;
			XmlIniFile loaded = new XmlIniFile(stream);

			loaded.RootSection = XmlIniFile.RootName;
			Assert.True(loaded.ElementExists("Band"));
			Assert.False(loaded.ElementExists("Other"));
			loaded.RootSection = XmlIniFile.RootName + "Band";
			Assert.Equal(42, loaded.ReadInt32("SizeX", 0));
			Assert.True(loaded.ReadBool("Fill", false));
			Assert.Equal('\t', loaded.ReadChar("Sep", ' '));
			Assert.Equal(8.25f, loaded.ReadSingle("Size", 0));
			Assert.Equal(new byte[] { 1, 2, 3 }, loaded.ReadBinary("Data", null));
			Assert.Equal(7, loaded.ReadInt32("Missing", 7));
			// ReadKeys returns the keys in the order they were written.
			Assert.Equal(new List<string> { "SizeX", "Fill", "Sep", "Size", "Data", "Child0" }, loaded.ReadKeys());

			loaded.RootSection = XmlIniFile.RootName;
			loaded.DeleteElement("Band");
			Assert.False(loaded.ElementExists("Band"));
		}

		[Theory]
		[InlineData("192.168.0.1", true)]
		[InlineData("255.255.255.255", true)]
		[InlineData("256.1.1.1", false)]
		[InlineData("1.2.3", false)]
		[InlineData("1.2.3.x", false)]
		[InlineData("1..2.3", false)]
		public void ValidateIP4AcceptsOnlyFourOctets(string address, bool valid)
		{
			// An address is valid only with four dot-separated decimal parts, each from 0 to 255.
			// 256, three parts, a letter or an empty part each make it fail.
			Assert.Equal(valid, StringHelper.ValidateIP4(address));
		}
	}
}
