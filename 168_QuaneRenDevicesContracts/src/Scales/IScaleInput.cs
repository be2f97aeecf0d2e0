namespace QuaneRen.Devices.Scales
{
	/// <summary>
	/// Весы, передающие вес на кассу.
	/// </summary>
	public interface IScaleInput : IDevice
	{
		/// <summary>Стабильный вес с весов, в граммах.</summary>
		event WeightInputedEventHandler WeightInputed;
	}
}
