/*
 * A remote device that does no I/O: Open and Close only flip an open flag, and its one setting,
 * parameter key 1, toggles a send flag through a two-choice string list. The Parameters getter
 * builds that parameter from the flag, and the setter parses it back.
 */
using QuaneRen.Devices;
using System.Collections.Generic;
using QuaneRen.Devices.InputDevices.RemoteDevices;
using QuaneRen;
using QuaneRen.Globals;

namespace SendRealization
{
	public class SendRealizationDriver : IRemoteDevice
	{
		public bool isOpened = false;

		/// <summary>
		/// Starts true, so the first choice is reported until the setter changes it.
		/// </summary>
		public bool _isSend = true;

		public string DeviceName
		{
			get { return "SendRealization"; }
		}
		public string DeviceFriendlyName
		{
			get { return "Отправка реализации"; }
		}
		public Port DefaultPort
		{
			get { return new Port(PortType.SocialCardReader); }
		}
		public PortType[] PortTypes
		{
			get
			{
				return new List<PortType>
				{
					PortType.SocialCardReader
				}.ToArray();
			}
		}
		public void Close()
		{
			isOpened = false;
		}
		public Parameter[] GetDefaultParameters(PortType portType)
		{
			// Returns the current parameters, so the "defaults" follow the current flag rather
			// than a fixed value.
			return GetParameters(portType);
		}
		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}
		public bool IsPortSupported(PortType portType)
		{
			foreach (PortType type in PortTypes)
				if (type == portType) return true;
			return false;
		}

		public bool IsOpened
		{
			get { return isOpened; }
		}
		/// <summary>
		/// The port argument is ignored.
		/// </summary>
		public void Open(Port port)
		{
			isOpened = true;
		}


		public Parameter[] Parameters
		{
			get
			{
				List<Parameter> list = new List<Parameter>();
				// The current value is picked from _isSend, and the array lists the two allowed
				// choices.
				list.Add(new Parameter(1, _isSend ? "Отправлять" : "Не отправлять", new string[]{
					"Отправлять",
					"Не отправлять"
				}, "Средствами кассы"));
				return list.ToArray();
			}
			set
			{
				foreach (Parameter parameter in value)
				{
					if (parameter.Key == 1)
					{
						// Any other string, null included, yields false. Other keys are ignored,
						// and if key 1 repeats, the last one wins.
						_isSend = (parameter.StringValue == "Отправлять");
					}
				}
			}
		}
	}
}
