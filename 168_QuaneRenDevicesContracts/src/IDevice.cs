using QuaneRen.Globals;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Драйвер устройства: имя, поддерживаемые порты, параметры, открытие и закрытие.
	/// </summary>
	public interface IDevice
	{
		/// <summary>Уникальное имя драйвера, по которому он хранится в настройках.</summary>
		string DeviceName { get; }

		/// <summary>Имя драйвера для показа пользователю.</summary>
		string DeviceFriendlyName { get; }

		/// <summary>Порт, предлагаемый по умолчанию.</summary>
		Port DefaultPort { get; }

		/// <summary>Поддерживаемые типы портов.</summary>
		PortType[] PortTypes { get; }

		/// <summary>Текущие параметры драйвера.</summary>
		Parameter[] Parameters { get; set; }

		void Open(Port port);

		void Close();

		bool IsOpened { get; }

		Parameter[] GetParameters(PortType portType);

		Parameter[] GetDefaultParameters(PortType portType);

		bool IsPortSupported(PortType portType);
	}
}
