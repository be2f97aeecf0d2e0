/*
 * Polls a scale in keyboard-input mode through MassaKScaleInputProtocol, which owns the serial
 * port. Open connects the protocol and starts a background loop. About every 100 ms, the loop
 * sends GetTotal and reads a six-digit reply. It raises WeightInputed with every non-zero value.
 * The device exposes no settings, so Parameters is always empty and assignments to it are ignored.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Scales.MassaK {
	/// <summary>
	/// Весы работающие в режиме клавиатурного ввода
	/// </summary>
	public class MassaKScaleInput: IScaleInput {
		public string DeviceName { get { return "E4468FDF-30ED-4414-BF9F-B62E6D7AD356"; } }
		public string DeviceFriendlyName { get { return CultureStrings.MassaKScaleInputFriendlyName; } }

		public Port DefaultPort { get { return new Port(PortType.ComPort, 1); } }
		public PortType[] PortTypes {
			get { 
				List<PortType> portTypes = new List<PortType>();
				portTypes.Add(PortType.ComPort);

				return portTypes.ToArray(); 
			}
		}

		private Thread _scaleThread;
		/// <summary>
		/// Shared by Open, Close and the polling thread; the thread locks on this instance around
		/// each request and its reply.
		/// </summary>
		private readonly MassaKScaleInputProtocol _scale = new MassaKScaleInputProtocol();

		public void Open(Port port) {
			if (_scaleThread != null) {
				Close();
			}

			// Connect throws DeviceException for a port that is not a COM port or that fails to
			// open, and in that case no thread is started.
			_scale.Connect(port);

			_scaleThread = new Thread(ThreadFunction);
			_scaleThread.IsBackground = true;
			_scaleThread.Start();

			_isOpen = true;
		}

		public void Close() {
			_scale.Disconnect();

			if (_scaleThread != null) {
				if (_scaleThread.IsAlive) {
					// The ThreadAbortException that Abort raises is swallowed by the outer catch
					// in ThreadFunction; Join waits until the loop has exited.
					_scaleThread.Abort();
					_scaleThread.Join();
				}
				_scaleThread = null;
			}

			_isOpen = false;
		}

		public Parameter[] Parameters {
			get {
				return new Parameter[0];
			}
			set {
			}
		}

		public event WeightInputedEventHandler WeightInputed;
		protected void OnWeightInputed(Quantity weight) {
			WeightInputedEventArgs args = new WeightInputedEventArgs(weight);
			if (WeightInputed != null) {
				WeightInputed(this, args);
			}
		}

		public Parameter[] GetParameters(PortType portType) {
			return Parameters;
		}
		public Parameter[] GetDefaultParameters(PortType portType) {
			return GetParameters(portType);
		}
		public bool IsPortSupported(PortType portType) {
			foreach (PortType pt in PortTypes) {
				if (pt == portType) {
					return true;
				}
			}

			return false;
		}

		private bool _isOpen;
		public bool IsOpened { get { return _isOpen; } }

		protected void ThreadFunction() {
			try {
				while (true) {
					try {
						uint responseData;

						// Keeps the send and the read as one pair with respect to any other code
						// that locks the same protocol instance.
						lock (_scale) {
							_scale.SendCommand(MassaKScaleInputProtocol.Command.GetTotal);
							// GetData turns six received bytes into digits and reverses them. For
							// example, bytes 0,5,2,1,0,0 give "052100", reversed to "001250", so
							// the result is 1250.
							responseData = _scale.GetData();
						}

						if (responseData != 0) {
							// The raw integer is passed on without any scaling, unlike the MK-15
							// driver.
							OnWeightInputed(new Quantity(responseData));
						}
					} catch (DeviceException) {
					}

					Thread.Sleep(100);
				}
			} catch (ThreadAbortException) {
			} catch (Exception e) {
				Log.Write(e, this);
			}
		}
	}
}
