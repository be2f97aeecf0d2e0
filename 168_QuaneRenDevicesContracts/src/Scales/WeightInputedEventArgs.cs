/*
 * Event data for WeightInputedEventHandler that carries one weight reading, as a Quantity set by
 * the constructor and exposed read-only.
 */
using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.Scales
{
	public delegate void WeightInputedEventHandler(object sender, WeightInputedEventArgs e);

	/// <summary>
	/// Вес, пришедший с весов.
	/// </summary>
	public class WeightInputedEventArgs : EventArgs
	{
		private readonly Quantity weight;

		public WeightInputedEventArgs(Quantity weight)
		{
			this.weight = weight;
		}

		public Quantity Weight
		{
			get { return weight; }
		}
	}
}
