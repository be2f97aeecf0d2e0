namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Параллельный порт принтера.
	/// </summary>
	public interface ILptPort
	{
		void Init(ComPortSettings settings);

		void Open(int portNumber);

		void Close();

		/// <summary>Байт из порта; false - данных нет.</summary>
		bool Read(out byte data);

		void Write(byte[] data);

		void Reset();
	}
}
