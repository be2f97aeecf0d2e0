using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ScaleStandIn
{
	/// <summary>
	/// One scale's side of its protocol: takes the bytes a driver sends and gives the scale's reply,
	/// built from the weight that the user or the test set (in grams).
	/// </summary>
	public abstract class ScaleProtocol
	{
		private int weight;
		protected readonly List<byte> input = new List<byte>();

		/// <summary>The weight on the scale, grams.</summary>
		public int Weight
		{
			get { lock (this) return weight; }
			set { lock (this) weight = value; }
		}

		/// <summary>The bytes a driver sent; the reply (empty when the request is not complete).</summary>
		public byte[] Answer(byte[] received)
		{
			lock (this)
			{
				input.AddRange(received);
				List<byte> reply = new List<byte>();
				byte[] part;
				while ((part = TakeRequest()) != null)
				{
					reply.AddRange(part);
				}
				return reply.ToArray();
			}
		}

		/// <summary>
		/// Answers the first complete request in input and removes it; null when none is complete.
		/// </summary>
		protected abstract byte[] TakeRequest();

		/// <summary>What a scale that sends without being asked sends now; null for polled scales.</summary>
		public virtual byte[] Stream()
		{
			return null;
		}

		/// <summary>The weight in kilograms, e.g. 1250 g as "01.250" for format "00.000".</summary>
		protected string Kilograms(string format)
		{
			return (Weight / 1000m).ToString(format, CultureInfo.InvariantCulture);
		}

		/// <summary>Drops input up to and including the first byte equal to value; false if there is none.</summary>
		protected bool TakeUpTo(byte value)
		{
			int index = input.IndexOf(value);
			if (index < 0)
			{
				input.Clear();
				return false;
			}
			input.RemoveRange(0, index + 1);
			return true;
		}

		public static readonly string[] Names = { "dibal", "tiger", "datalogic", "mas", "massak", "massak15", "vpm" };

		public static ScaleProtocol Create(string name)
		{
			switch (name)
			{
				case "dibal": return new DibalProtocol();
				case "tiger": return new TigerProtocol();
				case "datalogic": return new DatalogicProtocol();
				case "mas": return new MasProtocol();
				case "massak": return new MassaKInputProtocol();
				case "massak15": return new MassaK15Protocol();
				case "vpm": return new MassaKVpmProtocol();
				default: throw new ArgumentException("unknown scale protocol: " + name + " (one of " + String.Join(", ", Names) + ")");
			}
		}

		protected static byte[] Ascii(string text)
		{
			return Encoding.ASCII.GetBytes(text);
		}
	}

	/// <summary>
	/// Dibal KS-400: 'W' (0x57) asks for the weight; the reply is STX, the weight in kg as "00.000",
	/// CR LF.
	/// </summary>
	public class DibalProtocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			if (!TakeUpTo(0x57)) return null;
			List<byte> reply = new List<byte>();
			reply.Add(0x02);
			reply.AddRange(Ascii(Kilograms("00.000")));
			reply.Add(0x0D);
			reply.Add(0x0A);
			return reply.ToArray();
		}
	}

	/// <summary>
	/// Tiger GE: 'W' (0x57) asks for the weight; the reply is STX, the weight in kg in seven
	/// characters ("  1.250"), " kg ", CR LF.
	/// </summary>
	public class TigerProtocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			if (!TakeUpTo(0x57)) return null;
			List<byte> reply = new List<byte>();
			reply.Add(0x02);
			reply.AddRange(Ascii(Kilograms("0.000").PadLeft(7) + " kg "));
			reply.Add(0x0D);
			reply.Add(0x0A);
			return reply.ToArray();
		}
	}

	/// <summary>
	/// Datalogic: 'W' CR asks for the weight; the reply is eight bytes: STX, the weight in kg as
	/// "00.000", CR.
	/// </summary>
	public class DatalogicProtocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			int index = input.IndexOf(0x57);
			if (index < 0 || index + 1 >= input.Count)
			{
				if (index < 0) input.Clear();
				return null;
			}
			bool request = input[index + 1] == 0x0D;
			input.RemoveRange(0, index + 1);
			if (!request) return new byte[0];
			input.RemoveAt(0);
			List<byte> reply = new List<byte>();
			reply.Add(0x02);
			reply.AddRange(Ascii(Kilograms("00.000")));
			reply.Add(0x0D);
			return reply.ToArray();
		}
	}

	/// <summary>
	/// MAS MS-10: asks nothing, sends the weight again and again as lines "ST,GS,+  1.250kg" CR LF
	/// (stable gross weight; "US" while the weight is negative).
	/// </summary>
	public class MasProtocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			input.Clear();
			return null;
		}

		public override byte[] Stream()
		{
			int weight = Weight;
			string state = weight < 0 ? "US" : "ST";
			string sign = weight < 0 ? "-" : "+";
			weight = Math.Abs(weight);
			string kg = (weight / 1000).ToString(CultureInfo.InvariantCulture).PadLeft(3);
			string grams = (weight % 1000).ToString("000", CultureInfo.InvariantCulture);
			return Ascii(state + ",GS," + sign + kg + "." + grams + "kg\r\n");
		}
	}

	/// <summary>
	/// Massa-K scales in barcode-input mode (4800 8E1): the three bytes 0, 0, 3 (two device addresses,
	/// "get total") ask for the weight; the reply is six bytes, the digits of the weight in grams
	/// (values 0..9), lowest digit first.
	/// </summary>
	public class MassaKInputProtocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			while (input.Count >= 3 && !(input[0] == 0 && input[1] == 0))
			{
				input.RemoveAt(0);
			}
			if (input.Count < 3) return null;
			byte command = input[2];
			input.RemoveRange(0, 3);
			if (command != 0x03) return new byte[0];
			string digits = Math.Max(Weight, 0).ToString("000000", CultureInfo.InvariantCulture);
			byte[] reply = new byte[6];
			for (int i = 0; i < 6; i++)
			{
				reply[i] = (byte)(digits[digits.Length - 1 - i] - '0');
			}
			return reply;
		}
	}

	/// <summary>
	/// Massa-K MK-15.2 (4800 8E1): 0x45 asks for the weight; the reply is the weight in grams as two
	/// bytes, low byte first.
	/// </summary>
	public class MassaK15Protocol : ScaleProtocol
	{
		protected override byte[] TakeRequest()
		{
			if (!TakeUpTo(0x45)) return null;
			int weight = Math.Max(Weight, 0);
			return new byte[] { (byte)(weight & 0xFF), (byte)((weight >> 8) & 0xFF) };
		}
	}
}
