namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Последовательный порт, читаемый побайтно.
	/// </summary>
	public interface IComPort
	{
		/// <summary>Настройки применяются при следующем Open.</summary>
		void Init(ComPortSettings settings);

		/// <summary>Открывает порт с номером portNumber.</summary>
		void Open(int portNumber);

		void Close();

		bool IsOpen { get; }

		/// <summary>Байт из порта; false - за время чтения ничего не пришло.</summary>
		bool Read(out byte data);

		void Write(byte[] data);

		/// <summary>Сбрасывает непрочитанные данные.</summary>
		void Reset();

		void SetDTR(bool setDTR);

		void SetRTS(bool setRTS);
	}
}
