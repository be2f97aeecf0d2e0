using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandIns
{
	/// <summary>
	/// A pseudo-terminal for the serial-device stand-ins: the driver opens the slave side by its path
	/// (/dev/pts/N, given to the driver as the port's address), the stand-in reads and writes the
	/// master side. The stand-in keeps the slave open itself, in raw mode, so the master never reads
	/// end-of-file between two opens of the driver.
	/// </summary>
	public sealed class PseudoTerminal : IDisposable
	{
		[DllImport("libc", SetLastError = true)]
		private static extern int posix_openpt(int flags);
		[DllImport("libc")]
		private static extern int grantpt(int fd);
		[DllImport("libc")]
		private static extern int unlockpt(int fd);
		[DllImport("libc")]
		private static extern IntPtr ptsname(int fd);
		[DllImport("libc", SetLastError = true)]
		private static extern int open(string path, int flags);
		[DllImport("libc", SetLastError = true)]
		private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)]
		private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")]
		private static extern int close(int fd);
		[DllImport("libc")]
		private static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")]
		private static extern int tcsetattr(int fd, int actions, byte[] termios);
		[DllImport("libc")]
		private static extern void cfmakeraw(byte[] termios);

		private const int O_RDWR = 0x2;
		private const int O_NOCTTY = 0x100;

		private readonly int master;
		private readonly int slave;
		private readonly string path;

		public PseudoTerminal()
		{
			master = posix_openpt(O_RDWR | O_NOCTTY);
			if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
				throw new InvalidOperationException("posix_openpt failed: " + Marshal.GetLastWin32Error());
			path = Marshal.PtrToStringAnsi(ptsname(master));
			slave = open(path, O_RDWR | O_NOCTTY);
			byte[] termios = new byte[256];
			if (slave >= 0 && tcgetattr(slave, termios) == 0)
			{
				cfmakeraw(termios);
				tcsetattr(slave, 0, termios);
			}
		}

		/// <summary>The path the driver opens, such as /dev/pts/3.</summary>
		public string Path
		{
			get { return path; }
		}

		/// <summary>Bytes the driver wrote; waits for at least one.</summary>
		public byte[] Read()
		{
			byte[] buffer = new byte[4096];
			while (true)
			{
				long n = (long)read(master, buffer, (IntPtr)buffer.Length);
				if (n > 0)
				{
					byte[] result = new byte[n];
					Array.Copy(buffer, result, n);
					return result;
				}
				Thread.Sleep(20);
			}
		}

		/// <summary>Bytes for the driver to read.</summary>
		public void Write(byte[] data)
		{
			write(master, data, (IntPtr)data.Length);
		}

		public void Dispose()
		{
			if (slave >= 0)
				close(slave);
			close(master);
		}
	}
}
