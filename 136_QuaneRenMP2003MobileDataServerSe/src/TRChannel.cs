using System;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Канал устройства тарификации, привязанный к месту зала.
	/// </summary>
	public class TRChannel
	{
		private readonly TRDevice parentDevice;
		private string channelName = String.Empty;
		private int hallId;
		private int placeId;

		/// <summary>Перед сменой имени: устройство проверяет, что имя не занято другим его каналом.</summary>
		internal event EventHandler<ChannelNameChangingEventArgs> ChannelNameChanging;

		public TRChannel(TRDevice parentDevice)
		{
			this.parentDevice = parentDevice;
		}

		public TRDevice ParentDevice
		{
			get { return parentDevice; }
		}

		/// <summary>
		/// Имя канала на устройстве; пустое, чужое для устройства или занятое другим каналом имя не принимается.
		/// </summary>
		public string ChannelName
		{
			get { return channelName; }
			set
			{
				string name = value == null ? String.Empty : value.Trim();
				if (name.Length == 0)
					throw new MPOnlineException(CultureStrings.ChannelNameIsEmpty);
				if (parentDevice.Device != null && Array.IndexOf(parentDevice.Device.ChannelNames, name) < 0)
					throw new MPOnlineException(String.Format(CultureStrings.СhannelNameNotCorrect, name));
				ChannelNameChangingEventArgs args = new ChannelNameChangingEventArgs(this, name);
				EventHandler<ChannelNameChangingEventArgs> handler = ChannelNameChanging;
				if (handler != null)
					handler(this, args);
				if (args.Cancel)
					throw new MPOnlineException(String.Format(CultureStrings.СhannelNameAlreadyPresents, name));
				channelName = name;
			}
		}

		public int HallId
		{
			get { return hallId; }
			set { hallId = value; }
		}

		public int PlaceId
		{
			get { return placeId; }
			set { placeId = value; }
		}

		/// <summary>Имя задаётся без проверок: канал, прочитанный из профиля.</summary>
		internal void SetName(string name)
		{
			channelName = name;
		}
	}
}
