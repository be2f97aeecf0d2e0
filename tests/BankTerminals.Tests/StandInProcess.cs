using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace BankTerminals.Tests
{
	/// <summary>
	/// A device stand-in of stubs/ run as its own process under mono: its output lines are read as they come.
	/// </summary>
	internal sealed class StandInProcess : IDisposable
	{
		private readonly Process process;
		private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
		private readonly List<string> seen = new List<string>();

		public StandInProcess(string exeName, params string[] args)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono",
				"\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName) + "\" " + string.Join(" ", args));
			info.UseShellExecute = false;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.StandardOutputEncoding = Encoding.UTF8;
			process = Process.Start(info);
			process.StandardInput.AutoFlush = true;
			process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
			{
				if (e.Data != null)
					lines.Add(e.Data);
			};
			process.BeginOutputReadLine();
		}

		/// <summary>The port a network stand-in printed as "PORT n".</summary>
		public int Port()
		{
			return int.Parse(WaitFor("PORT ").Substring(5));
		}

		/// <summary>A command typed to the stand-in.</summary>
		public void Send(string line)
		{
			process.StandardInput.WriteLine(line);
		}

		/// <summary>The lines printed so far that start with prefix (none are waited for).</summary>
		public List<string> Printed(string prefix)
		{
			string line;
			while (lines.TryTake(out line))
				seen.Add(line);
			return seen.FindAll(l => l.StartsWith(prefix));
		}

		/// <summary>The next line that starts with prefix; the lines before it are passed over.</summary>
		public string WaitFor(string prefix)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(20);
			string line;
			while (lines.TryTake(out line, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds)))
			{
				seen.Add(line);
				if (line.StartsWith(prefix))
				{
					seen.Clear();
					return line;
				}
			}
			throw new TimeoutException("no \"" + prefix + "\" from the stand-in; it printed: " + string.Join(" / ", seen.ToArray()));
		}

		public void Dispose()
		{
			try
			{
				process.StandardInput.WriteLine();
				if (!process.WaitForExit(3000))
					process.Kill();
			}
			catch (Exception)
			{
			}
			process.Dispose();
		}
	}
}
