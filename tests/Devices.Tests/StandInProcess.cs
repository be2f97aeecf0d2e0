using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Devices.Tests
{
	/// <summary>
	/// A device stand-in of stubs/ run as its own process under mono, as a user starts it by hand:
	/// its standard output lines are read as they come, its standard input takes the values to send.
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
			process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
			{
				if (e.Data != null)
					lines.Add("STDERR " + e.Data);
			};
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		/// <summary>The pseudo-terminal a serial stand-in printed as "PORT path".</summary>
		public string PortPath()
		{
			return WaitFor("PORT ").Substring(5);
		}

		/// <summary>
		/// The next line that starts with prefix; the lines before it are passed over.
		/// </summary>
		public string WaitFor(string prefix)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			string line;
			while (lines.TryTake(out line, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds)))
			{
				seen.Add(line);
				if (line.StartsWith(prefix))
					return line;
			}
			throw new TimeoutException("no \"" + prefix + "\" from the stand-in; it printed: " + string.Join(" / ", seen.ToArray()));
		}

		public void Send(string line)
		{
			process.StandardInput.WriteLine(line);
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
