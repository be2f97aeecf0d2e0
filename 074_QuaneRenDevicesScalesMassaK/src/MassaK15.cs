/*
 * Polls a weighing scale over a serial line on a background thread and raises WeightInputed with
 * each reading that is in range. Open configures the port at 4800 baud, 8 data bits, even parity
 * and one stop bit, then starts ThreadFunction. Each cycle of ThreadFunction discards stale input,
 * sends a one-byte request, and waits 100 ms. It then decodes a two-byte reply and divides it by a
 * divisor chosen by the model in _scaleType. The Parameters setter sets _scaleType, and it affects
 * only readings decoded after it is changed.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Scales.MassaK {
	public class MassaK15: IScaleInput {
		private SerialPort _serialPort;

		private bool _isOpen;
		private Thread _scaleThread;

		protected enum ScaleType {
			Mk15,
			Mk6,
			Mk3
		}

		/// <summary>
		/// Chooses the divisor and the upper limit used in ThreadFunction; the Parameters setter
		/// changes it.
		/// </summary>
		private ScaleType _scaleType = ScaleType.Mk15;

		protected enum SettingsParameter {
			ScaleType
		}

		public void Open(Port port) {
			if (!IsPortSupported(port.Type)) {
				throw new DeviceException("Некорректный тип порта..");
			}

			// Reopening first stops the previous polling thread and closes the old port, so that
			// two threads never poll at once.
			if (_scaleThread != null) {
				Close();
			}

			_serialPort = new SerialPort(port.ToString()) {
				BaudRate = 4800,
				DataBits = 8,
				Parity = Parity.Even,
				StopBits = StopBits.One
			};
			// A port that is missing or busy ends in DeviceException, the exception the hosts catch.
			try {
				_serialPort.Open();
			} catch (Exception ex) {
				throw new DeviceException(ex.Message, ex);
			}

			// As a background thread it does not keep the process alive; Close stops it
			// explicitly.
			_scaleThread = new Thread(ThreadFunction) {IsBackground = true};
			_scaleThread.Start();

			_isOpen = true;
		}

		public void Close() {
			// The port is closed before the thread is stopped, so a loop that is still running
			// cannot start a new exchange on an open port.
			_serialPort.Close();

			if (_scaleThread != null) {
				if (_scaleThread.IsAlive) {
					// Abort raises ThreadAbortException inside ThreadFunction, where the outer
					// catch swallows it silently; Join then waits until the thread has really
					// ended.
					_scaleThread.Abort();
					_scaleThread.Join();
				}
				_scaleThread = null;
			}

			_isOpen = false;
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

		public string DeviceName { get { return "massa_k_mk_15"; } }
		public string DeviceFriendlyName { get { return "Масса-К"; } }

		public Port DefaultPort { get { return new Port(PortType.ComPort, 1); } }

		public PortType[] PortTypes {
			get {
				List<PortType> pt = new List<PortType> { PortType.ComPort };
				return pt.ToArray();
			}
		}

		public Parameter[] Parameters {
			get {
				List<Parameter> parameters = new List<Parameter> {
					new Parameter((int)SettingsParameter.ScaleType, GetStrScaleType(_scaleType), new[] { "МК-15.2", "МК-6.3", "МК-3.2" }, "Модель")
				};
				return parameters.ToArray();
			}
			// Only the ScaleType key is used and other keys are ignored; an unrecognised model
			// string falls back to Mk15 through GetScaleType.
			set {
				foreach (Parameter p in value) {
					switch (p.Key) {
						case (int)SettingsParameter.ScaleType:
							_scaleType = GetScaleType(p.StringValue);
							break;
					}
				}
			}
		}

		public bool IsOpened { get { return _isOpen; } }


		public event WeightInputedEventHandler WeightInputed;
		protected void OnWeightInputed(Quantity weight) {
			WeightInputedEventArgs e = new WeightInputedEventArgs(weight);
			if (WeightInputed != null) {
				WeightInputed(this, e);
			}
		}

		protected void ThreadFunction() {
			try {
				while (true) {
					try {
                        // Discards leftover bytes from earlier cycles, so the later check for
                        // exactly two bytes sees only the reply to this request.
                        ClearBufer();

						byte[] data = new byte[2];
                        // 0x45 matches GetDisplayWeight in MassaKScaleInputProtocol.Command and is
                        // sent as a single byte with no address bytes.
                        _serialPort.Write(new byte[] {0x45}, 0, 1);
						Thread.Sleep(100);
						int readBytesCnt = _serialPort.BytesToRead;
						// Any reply other than exactly two bytes is skipped; continue still runs
						// the finally block, so the loop pauses another 100 ms before retrying.
						if (readBytesCnt != 2) {
							continue;
						}

						_serialPort.Read(data, 0, readBytesCnt);

						// data[1] is the high byte and data[0] the low byte, so the reply is
						// little-endian. For example, bytes 0x10, 0x27 give 0x2710 = 10000.
						string byte0 = Convert.ToString(data[1], 2).PadLeft(8, '0');
						string byte1 = Convert.ToString(data[0], 2).PadLeft(8, '0');
						string bin = byte0 + byte1;

						uint value = Convert.ToUInt32(bin, 2);

						// A zero reading raises no event.
						if (value != 0) {
							decimal responseData = 0;
							switch (_scaleType) {
								case ScaleType.Mk15:
									// For MK-15 the raw value is divided by 1000: 10000 becomes
									// 10.000, which is within 15 and is reported; a raw value of
									// 16000 gives 16.000 and is dropped.
									responseData = Math.Round(value / 1000M, 3, MidpointRounding.AwayFromZero);
									if (responseData > 15) {
										continue;
									}
									break;
								case ScaleType.Mk6:
									// MK-6 and MK-3 divide by 10000, so the same raw 10000 becomes
									// 1.000; readings above 6 or 3 respectively are dropped by
									// continue.
									responseData = Math.Round(value / 10000M, 3, MidpointRounding.AwayFromZero);
									if (responseData > 6) {
										continue;
									}
									break;
								case ScaleType.Mk3:
									responseData = Math.Round(value / 10000M, 3, MidpointRounding.AwayFromZero);
									if (responseData > 3) {
										continue;
									}
									break;
							}

							OnWeightInputed(new Quantity(responseData));
						}
					} catch (Exception ex) {
						// Errors within one cycle are logged and polling carries on; only an
						// exception outside this inner try ends the thread.
						Log.Write(ex, this);
					} finally {
						Thread.Sleep(100);
					}
				}
			} catch (ThreadAbortException) {
			} catch (Exception e) {
				Log.Write(e, this);
			}
		}

        private void ClearBufer()
        {
            int bytesCnt = _serialPort.BytesToRead;
            if (bytesCnt <= 0) return;
            byte[] clrBufer = new byte[bytesCnt];
            _serialPort.Read(clrBufer, 0, bytesCnt);
        }

		/// <summary>
		/// This is the reverse of GetStrScaleType for the three strings offered in Parameters; any
		/// other string maps to Mk15.
		/// </summary>
		private ScaleType GetScaleType(string str) {
			switch (str) {
				case "МК-15.2":
					return ScaleType.Mk15;
				case "МК-6.3":
					return ScaleType.Mk6;
				case "МК-3.2":
					return ScaleType.Mk3;
				default:
					return ScaleType.Mk15;
			}
		}

		private string GetStrScaleType(ScaleType value) {
			switch (value) {
				case ScaleType.Mk15:
					return "МК-15.2";
				case ScaleType.Mk6:
					return "МК-6.3";
				case ScaleType.Mk3:
					return "МК-3.2";
				default:
					return "МК-15.2";
			}
		}
	}
}
