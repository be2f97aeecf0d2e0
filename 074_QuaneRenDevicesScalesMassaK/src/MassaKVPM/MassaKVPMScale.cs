/*
 * Adapts a label-printing scale to table-based directory operations, turning DataRows into
 * MassaKVPMScalePacket requests sent through MassaKVPMScaleProtocol. Article rows from SCALEART
 * are written one packet per row. Sales totals are read back into a SCALEARTREP table, one block
 * per request. Every directory operation first checks the isOpen flag set by Open and cleared by
 * Close. Each reply is checked for the matching acknowledgement command, and any other reply
 * throws DeviceException. The barcode prefix parameter is kept in memory and copied into each
 * article record written.
 */
using System;
using System.Data;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Scales.MassaK.MassaKVPM {
	/// <summary>
	/// Весы MassaK VPM 
	/// </summary>
	public class MassaKVPMScale: ILabelPrintScale
	{
		private enum ParametersKey { BarCodePrefix = 1 };

		private bool isOpen = false;
		MassaKVPMScaleProtocol scale = new MassaKVPMScaleProtocol();
		/// <summary>
		/// The default prefix is returned by GetDefaultParameters and is used until the Parameters
		/// setter replaces it.
		/// </summary>
		private const byte barCodePrefixDefault = 29;
		private byte barCodePrefix = barCodePrefixDefault;

		public event ScaleMessageEventHandler ScaleMessage;
		protected void OnScaleMessage(string message)
		{
			if (ScaleMessage != null) 
			{
				ScaleMessage(this, new ScaleMessageArgs(message));
			}
		}

		#region IScale implementation
		public bool IsOpened
		{
			get { return isOpen; }
		}

		/// <summary>
		/// SCALEART is the only directory that can be written; ReportDirsList lists SCALEARTREP,
		/// the only one that can be read.
		/// </summary>
		public string[] NomDirsList
		{
			get
			{
				ArrayList names = new ArrayList();
				names.Add("SCALEART");
				return (string[])names.ToArray(typeof(string));
			}
		}

		public string[] ReportDirsList
		{
			get
			{
				ArrayList names = new ArrayList();
				names.Add("SCALEARTREP");
				return (string[])names.ToArray(typeof(string));
			}
		}

		public void Open(Port port)
		{
			// A second Open without Close throws DeviceException instead of reopening.
			if (isOpen) {
				throw new DeviceException(CultureStrings.DeviceAlreadyOpen);
			}
			scale.Open(port);
			isOpen = true;
		}

		public void Close()
		{
			scale.Close();
			isOpen = false;
		}

		/// <summary>
		/// HasDir accepts names from both lists, so WriteDir and ReadDir also rely on their own
		/// switch to reject the wrong kind of directory.
		/// </summary>
		public bool HasDir(string dirName)
		{
			foreach(string s in this.NomDirsList)
				if (s == dirName) return true;
			foreach(string s in this.ReportDirsList)
				if (s == dirName) return true;
			return false;
		}

		public PortType[] PortTypes
		{ 
			get
			{
				return new PortType[] { PortType.TcpIpPort, PortType.ComPort };
			}
		}

		public string DeviceName
		{
			get
			{
				return "8F4ACD6B-0090-463a-90A6-DE37831E658A";
			}
		}

		public string DeviceFriendlyName
		{
			get
			{
				return CultureStrings.MassaKVPMDeviceFriendlyName;
			}
		}

		public Parameter[] GetParameters(PortType portType)
		{
			List<Parameter> parameters = new List<Parameter>();
			// The prefix is described with the range 0 to 99; COM and TCP/IP ports return it, and
			// any other port type throws ScaleException.
			parameters.Add(new Parameter((int)ParametersKey.BarCodePrefix, barCodePrefix, 0, 99, CultureStrings.BarCodePrefixDescription));

			switch (portType) {
				case PortType.ComPort:
				case PortType.TcpIpPort:
					return parameters.ToArray();
				default:
					throw new ScaleException(CultureStrings.PortTypeCorrupt);
			}
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			List<Parameter> parameters = new List<Parameter>();
			parameters.Add(new Parameter((int)ParametersKey.BarCodePrefix, barCodePrefixDefault, 0, 99, CultureStrings.BarCodePrefixDescription));

			switch (portType) {
				case PortType.ComPort:
				case PortType.TcpIpPort:
					return parameters.ToArray();
				default:
					throw new ScaleException(CultureStrings.PortTypeCorrupt);
			}
		}

		public Port DefaultPort { 
			get {
				// Defaults to TCP/IP on the local host at port 5001.
				return new Port(PortType.TcpIpPort, 5001, "127.0.0.1");
			}
		}

		/// <summary>
		/// Определяет поддержку типа порта
		/// </summary>
		/// <param name="portType"></param>
		/// <returns></returns>
		public bool IsPortSupported(PortType portType)
		{
			foreach (PortType pt in this.PortTypes)
				if (pt == portType) return true;
			return false;
		}


		public Parameter[] Parameters
		{
			get
			{
				List<Parameter> parameters = new List<Parameter>();
				parameters.Add(new Parameter((int)ParametersKey.BarCodePrefix, barCodePrefix, 0, 99, CultureStrings.BarCodePrefixDescription));
				return parameters.ToArray();
			}
			set
			{
				foreach (Parameter p in value) {
					ParametersKey key = (ParametersKey)p.Key;
					switch (key) {
						case ParametersKey.BarCodePrefix:
							// The integer value is cast to byte before it is stored.
							barCodePrefix = (byte)p.IntValue;
							break;
					}
				}
			}
		}

		public void WriteDir(DataRow record)
		{
			if (!IsOpened) {
				throw new ScaleException(CultureStrings.DeviceNotOpen);
			}
			if (!HasDir(record.Table.TableName)) {
				throw new ScaleException(
					String.Format(CultureStrings.DirNotSupported, record.Table.TableName));
			}

			// SCALEARTREP passes HasDir but has no case here, so writing to it falls through to
			// the DirNotSupported exception.
			switch (record.Table.TableName) {
				case "SCALEART":
					WriteArticle(record);
					return;
			}
			throw new ScaleException(
				String.Format(CultureStrings.DirNotSupported, record.Table.TableName));
		}

		public DataTable ReadDir(string dirName)
		{
			if (!IsOpened) {
				throw new ScaleException(CultureStrings.DeviceNotOpen);
			}
			if (!HasDir(dirName)) {
				throw new ScaleException(
					String.Format(CultureStrings.DirNotSupported, dirName));
			}

			// SCALEART passes HasDir but is write-only here, so reading it falls through to the
			// DirNotSupported exception.
			switch (dirName) {
				case "SCALEARTREP":
					return ReadArticleSales();
			}
			throw new ScaleException(
				String.Format(CultureStrings.DirNotSupported, dirName));
		}
		
		public void ClearAllDirs()
		{
			if (!IsOpened) {
				throw new ScaleException(CultureStrings.DeviceNotOpen);
			}
			
			// One ResetFiles packet clears the article file and the keyboard file together, using
			// combined mask bits; the reply must be ACKResetFiles.
			MassaKVPMScalePacket p = new MassaKVPMScalePacket(MassaKVPMScaleCommand.ResetFiles, 0, MassaKVPMScaleFiles.None);
			p.AddFilesMask(MassaKVPMScaleFilesMask.Article | MassaKVPMScaleFilesMask.Keyboard);

			MassaKVPMScalePacket resp = scale.SendPacket(p);
			if (resp.Command != MassaKVPMScaleCommand.ACKResetFiles) {
				throw new DeviceException(CultureStrings.ErrorSendCommand);
			}
		}

		public void ClearReports()
		{
			if (!IsOpened) {
				throw new ScaleException(CultureStrings.DeviceNotOpen);
			}
			
			// Only the totals file is reset, so articles and keys stay on the scale.
			MassaKVPMScalePacket p = new MassaKVPMScalePacket(MassaKVPMScaleCommand.ResetFiles, 0, MassaKVPMScaleFiles.None);
			p.AddFilesMask(MassaKVPMScaleFilesMask.Total);
			
			MassaKVPMScalePacket resp = scale.SendPacket(p);
			if (resp.Command != MassaKVPMScaleCommand.ACKResetFiles) {
				throw new DeviceException(CultureStrings.ErrorSendCommand);
			}
		}

		public void ClearDir(string dirName)
		{
			if (!IsOpened) {
				throw new ScaleException(CultureStrings.DeviceNotOpen);
			}
		}
		#endregion

		#region Article & Keyboard & Correction

		private void WriteArticle(DataRow record)
		{
			// Rows with DELFLAG equal to 1 are skipped and nothing is sent for them.
			if (Convert.ToInt32(record["DELFLAG"]) == 1) {
				// запись удалена
				return;
			} else {
				// The ARTNUM field sets the record number inside the Article file.
				MassaKVPMScalePacket p = new MassaKVPMScalePacket(
					MassaKVPMScaleCommand.WriteFile, 
					Convert.ToInt32(record["ARTNUM"]), 
					MassaKVPMScaleFiles.Article); 

                // The scale reads fields by position, so their order and sizes must stay exactly
                // as written here.
                p.AddInt16(1); // формат штрих-кода на упаковке
                p.AddByte(1); // формат цен
                p.AddByte(1); // формат штрих-кодов
				p.AddByte(barCodePrefix); // префикс штрих-кода
				p.AddInt32(Convert.ToInt32(record["ARTPRICE"])); //цена
				p.AddInt32(Convert.ToInt32(record["TAREWEIGHT"]));//Тара
				p.AddInt32(Convert.ToInt32(record["ARTCODE"])); //код штрих
				p.AddInt32(0); // Полный код, ???
				p.AddInt16(0); // Кол-во страниц, ???
				// A null SHELFLIFE is sent as 0; other values are multiplied by 1440, so 5 becomes
				// 7200 minutes.
				p.AddInt32((record["SHELFLIFE"] is DBNull ? 0 : Convert.ToInt32(record["SHELFLIFE"])) * 60 * 24); // Срок хранения в мин


                p.AddInt16(0); // ??? Код сообщение штрихкода короткий (0x0000)

				p.AddFixedString("    "); // ??? Код сообщения штрихкода полный, 4 символа inttostr
				p.AddInt16(0); // ??? Код дополнительного сообщения для печати на упаковке (0)


                p.AddInt16(0); // ??? Код назначения упаковки короткий (0x0000)

				// The short name is used when it is present and not empty; otherwise ARTNAME is
				// used instead.
				p.AddString(record["ARTSNAME"] is DBNull || ((string)record["ARTSNAME"]).Length == 0 ? (string)record["ARTNAME"] : (string)record["ARTSNAME"]); //Сообственно записываемое наименование
				// A null short name is sent as an empty string.
				p.AddString(record["ARTSNAME"] is DBNull ? "" : (string)record["ARTSNAME"]); // Краткое наименование. Префикс, вторая строка спецификации для печати на этикетках.

                p.AddString(""); // Префикс, вторая строка спецификации для печати на этикетках.

				MassaKVPMScalePacket resp = scale.SendPacket(p);
				if (resp.Command != MassaKVPMScaleCommand.ACKWriteFile)
					throw new DeviceException(CultureStrings.ErrorSendCommand);
			}
		}

		private void WriteFixedKey(DataRow record)
		{
			if (Convert.ToInt32(record["DELFLAG"]) == 1) {
				// запись удалена
				return;
			} else {
				// Links a keyboard key number, used as the record number in the Keyboard file, to
				// an article number.
				int key = Convert.ToInt32(record["KEYNUMBER"]);
				int artNum = Convert.ToInt32(record["ARTNUM"]);
				MassaKVPMScalePacket p = new MassaKVPMScalePacket(
					MassaKVPMScaleCommand.WriteFile, 
					key,
					MassaKVPMScaleFiles.Keyboard);
				p.AddInt32(artNum);
				p.AddByte(0); //0/1 запись/удаление
				p.AddByte(0); // доп.флаги 

				MassaKVPMScalePacket resp = scale.SendPacket(p);
				if (resp.Command != MassaKVPMScaleCommand.ACKWriteFile)
					throw new DeviceException(CultureStrings.ErrorSendCommand);
			}
		}

		#endregion

		#region Report

		/// <summary>
		/// Requests blocks of the Total file until the block number in the reply equals the total
		/// reported. Setting curBlock to 1 and totalBlock to 0 at the start makes the loop run at
		/// least once.
		/// </summary>
		private DataTable ReadArticleSales()
		{
			DataTable result = CreateArticleSalesTable();
			
			int curBlock = 1;
			int totalBlock = 0;

			while(curBlock != totalBlock) { // чтения пока не соответствует количество прочитанных блоков и полное количество
				
				MassaKVPMScalePacket p = new MassaKVPMScalePacket(MassaKVPMScaleCommand.ReadFile, 0, MassaKVPMScaleFiles.Total);
				MassaKVPMScalePacket resp = scale.SendPacket(p);
				if (resp.Command != MassaKVPMScaleCommand.ACKReadFile)
					throw new DeviceException(CultureStrings.ErrorSendCommand);

				// Bytes 1–2 of the reply hold the current block number and bytes 3–4 the total
				// number of blocks.
				curBlock = resp.ByteArrayToInt16(resp.ResponseData, 1);
				totalBlock = resp.ByteArrayToInt16(resp.ResponseData, 3);

				// заполняем таблицу
				for (int i = 7, recordSize = 28; i + recordSize <= resp.ResponseData.Length; i += recordSize) {
					DataRow r = result.NewRow();
					r["ARTNUM"] = resp.ByteArrayToInt32(resp.ResponseData, i);
					r["REVENUE"] = 0; // не отсылается
					// The article number is taken from offset 0 of each record and the weight from
					// offset 16.
					r["WEIGHT"] = resp.ByteArrayToInt32(resp.ResponseData, i + 16);

					result.Rows.Add(r);
				}
			}

			return result;
		}

		private DataTable CreateArticleSalesTable()
		{
			// The table name matches the ReportDirsList entry, so callers get back the same name
			// they asked for.
			DataTable result = new DataTable("SCALEARTREP");
			result.Columns.Add("ARTNUM", typeof(int));
			result.Columns.Add("REVENUE", typeof(int));
			result.Columns.Add("WEIGHT", typeof(int));

			return result;
		}

		#endregion
	}
}
