using System;
using QuaneRen.Parsers.Binary;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.Globals;
using QuaneRen.MP2003.MobileDataServer.Service.Receipt;

namespace QuaneRen.MP2003.MobileDataServer.Proxy.ReceiptServiceProxy
{
	/// <summary>
	/// Provides logic operation for receipt screen saver.
	/// </summary>
	[ServerOperationAttribute(PacketOperEnum.eReceiptScrSaver)]
	public sealed class OperServerReceiptScrSaver : OperServerDirSync
	{
		#region Class Static Fields

		/// <summary>
		/// These settings are kept apart from the base class's directory settings and lock.
		/// </summary>
		private static object settSyncObj = new object();
		private static SettingsReceiptScrSaver settScrSaver = null;

		private static readonly DataPackParserReceipt packParser = null;

		#endregion

		/// <summary>
		/// Initializes <see cref="OperServerReceiptScrSaver"/> fields 
		/// </summary>
		static OperServerReceiptScrSaver()
		{			
			packParser = DataPackParserReceipt.GetUniqueInstance();
		}

		/// <summary>
		/// Creates a new instance of the <see cref="OperServerReceiptScrSaver"/>
		/// </summary>
		public OperServerReceiptScrSaver() : base(PacketOperEnum.eReceiptScrSaver, (int)RcptScrSvrDataTypeEnum.eGetFileList, (int)RcptScrSvrDataTypeEnum.eGetFile, (int)RcptScrSvrDataTypeEnum.eFileList, (int)RcptScrSvrDataTypeEnum.eFile, (int)RcptScrSvrDataTypeEnum.eConfirm)
		{
		}

		#region BaseOperation overridden
		/// <summary>
		/// Processes byte packet.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		/// <returns>Processed packet data.</returns>
		public override byte[] Process(byte[] packet)
		{
			// The same guard as the base class; the nested lock taken by base.Process is
			// re-entrant on this thread.
			lock (Guard)
			{
				CheckDisposed();

				// Get screen saver settings
				InitSettings();

				// Process operations
				RcptScrSvrDataTypeEnum cmd = (RcptScrSvrDataTypeEnum)((Field32)DataCommonPackParser.GetDataType(packet)).Value;

				// Settings request
				if (cmd == RcptScrSvrDataTypeEnum.eGetTime)
				{
					int encoding = packParser.GetEncoding(packet);

					// Minutes for the saver delay, seconds for its interval.
					return packParser.CreateTimePacket(settScrSaver.ShowScrSaver, new TimeSpan(0, settScrSaver.ScrSaverTime, 0), new TimeSpan(0, 0, settScrSaver.ScrSaverInterval), settScrSaver.TurnOffScaner, encoding);
				}

				// Screen saver packets synchronization 
				return base.Process(packet);
			}
		}
		#endregion

		#region OperServerDirSync overridden
		/// <summary>
		/// Gets directory synchronization settings
		/// </summary>
		/// <returns>Represent directory synchronization settings</returns>
		protected override SettingsDirSync GetSettDirSync()
		{
			// Init settings
			InitSettings();

			// Create settings
			SettingsDirSync	val = new SettingsDirSync(settScrSaver.DirFullPath);

			// Only the directory path is passed on; the base class caches it for all later file
			// transfers.
			return val;
		}
		#endregion
		#region Init service settings
		/// <summary>
		/// Initializes service settings.
		/// </summary>
		private void InitSettings()
		{
			lock (settSyncObj)
			{
				// Loaded once per process and shared by all instances; a null result is retried on
				// the next call.
				if (settScrSaver == null)
				{
					// Get settings
					settScrSaver = ReceiptSettingsProvider.LoadScrSaverSettings();
				}
			}
		}
		#endregion
	}
}
