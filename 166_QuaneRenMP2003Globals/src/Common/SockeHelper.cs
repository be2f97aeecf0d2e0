using System;
using System.Net.Sockets;

namespace QuaneRen.MP2003.Globals.Common
{
	/// <summary>
	/// Вспомогательные функции работы с сокетами TCP-серверов плагинов
	/// </summary>
	public static class SockeHelper
	{
		/// <summary>
		/// Проверка активности сокета: сокет, готовый к чтению без данных, закрыт другой стороной.
		/// Ошибка сокета (в том числе закрытый дескриптор) означает, что соединения нет.
		/// </summary>
		public static bool IsConnected(Socket socket)
		{
			if (socket == null)
				return false;
			try
			{
				return !(socket.Poll(1000, SelectMode.SelectRead) && socket.Available == 0);
			}
			catch (SocketException)
			{
				return false;
			}
			catch (ObjectDisposedException)
			{
				return false;
			}
		}

		/// <summary>
		/// Включение проверки соединения (keep-alive): time - пауза до первой проверки,
		/// interval - пауза между проверками, мс. Нулевое значение выключает проверку.
		/// Возвращает false, если сокет не принял настройку.
		/// </summary>
		public static bool SetKeepAlive(Socket socket, uint time, uint interval)
		{
			if (socket == null)
				throw new ArgumentNullException("socket");
			uint on = (time == 0 || interval == 0) ? 0u : 1u;
			// Структура tcp_keepalive: три 32-битных поля (вкл., пауза, интервал), младший байт первым
			byte[] inValue = new byte[12];
			PackUInt32(inValue, 0, on);
			PackUInt32(inValue, 4, time);
			PackUInt32(inValue, 8, interval);
			try
			{
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, on != 0);
				try
				{
					socket.IOControl(IOControlCode.KeepAliveValues, inValue, null);
				}
				catch (PlatformNotSupportedException)
				{
					// платформа не задаёт паузы keep-alive: остаются системные значения
				}
				catch (NotSupportedException)
				{
				}
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		private static void PackUInt32(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value & 0xff);
			buffer[offset + 1] = (byte)((value >> 8) & 0xff);
			buffer[offset + 2] = (byte)((value >> 16) & 0xff);
			buffer[offset + 3] = (byte)((value >> 24) & 0xff);
		}
	}
}
