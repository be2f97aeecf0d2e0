using System;
using System.Runtime.InteropServices;

namespace ScaleStandIn
{
	/// <summary>
	/// The device end of a pseudo-terminal: the driver opens PortName (/dev/pts/N) as its serial port,
	/// the stand-in reads the driver's requests here and writes the scale's replies.
	/// The stand-in keeps the port end open itself, in raw mode, so the pair lives while drivers
	/// open and close it.
	/// </summary>
	public sealed class PseudoTerminal : IDisposable
	{
		private const int O_RDWR = 0x2, O_NOCTTY = 0x100;
		private const short POLLIN = 0x1;

		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd
		{
			public int fd;
			public short events;
			public short revents;
		}

		[DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
		[DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
		[DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
		[DllImport("libc")] private static extern IntPtr ptsname(int fd);
		[DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern int poll(PollFd[] fds, uint nfds, int timeout);
		[DllImport("libc")] private static extern int close(int fd);
		[DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
		[DllImport("libc")] private static extern void cfmakeraw(byte[] termios);

		private int master = -1;
		private int slave = -1;
		private readonly string portName;

		public PseudoTerminal()
		{
			master = posix_openpt(O_RDWR | O_NOCTTY);
			if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
			{
				throw new InvalidOperationException("pseudo-terminal: error " + Marshal.GetLastWin32Error());
			}
			portName = Marshal.PtrToStringAnsi(ptsname(master));
			slave = open(portName, O_RDWR | O_NOCTTY);
			byte[] termios = new byte[256];
			if (slave >= 0 && tcgetattr(slave, termios) == 0)
			{
				cfmakeraw(termios);
				tcsetattr(slave, 0, termios);
			}
		}

		/// <summary>The serial port name a driver opens, e.g. /dev/pts/3.</summary>
		public string PortName
		{
			get { return portName; }
		}

		/// <summary>
		/// Bytes the driver wrote, waiting up to timeout ms; an empty array when none came.
		/// </summary>
		public byte[] Read(int timeout)
		{
			PollFd[] fds = new PollFd[] { new PollFd() };
			fds[0].fd = master;
			fds[0].events = POLLIN;
			if (master < 0 || poll(fds, 1, timeout) <= 0 || (fds[0].revents & POLLIN) == 0)
			{
				return new byte[0];
			}
			byte[] buffer = new byte[4096];
			int count = (int)read(master, buffer, (IntPtr)buffer.Length);
			if (count <= 0)
			{
				return new byte[0];
			}
			byte[] result = new byte[count];
			Array.Copy(buffer, result, count);
			return result;
		}

		public void Write(byte[] data)
		{
			if (master >= 0 && data != null && data.Length > 0)
			{
				write(master, data, (IntPtr)data.Length);
			}
		}

		public void Dispose()
		{
			if (slave >= 0) close(slave);
			if (master >= 0) close(master);
			slave = master = -1;
		}
	}
}
