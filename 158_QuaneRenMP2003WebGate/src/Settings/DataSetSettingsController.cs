/*
 * Stores DataSet settings through the base settings controller by turning them into an XML string
 * with an XmlSerializer and back. Saving passes the base a copy of the given DataSet, and the
 * storage itself comes from a subclass.
 */
using System.Data;
using System.IO;
using System.Xml.Serialization;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Settings{
	/// <summary>
	/// Контроллёр, который сериализует DataSet в string
	/// </summary>
	public abstract class DataSetSettingsController : CommonSettingsController<DataSet> 
	{
		public DataSetSettingsController(ISettingsConsumer<DataSet> eSettingsConsumer) 
			: base(eSettingsConsumer) { }

		public override void SaveSettings(DataSet settingsToSave)
		{
			// Copy() duplicates both schema and rows, so the base gets a snapshot that later edits
			// to the caller's DataSet do not reach.
			DataSet ds = settingsToSave.Copy();
			base.SaveSettings(ds);
		}

		private XmlSerializer serializer = new XmlSerializer(typeof(DataSet));

		protected override string SerializeSettings(DataSet settingsToSerialize)
		{
			using(StringWriter sw = new StringWriter())
			{
				serializer.Serialize(sw, settingsToSerialize);
				return sw.ToString();
			}
		}

		protected override DataSet DeserializeSettings(string settingsString)
		{
			using(StringReader sr = new StringReader(settingsString))
			{
				return (DataSet) serializer.Deserialize(sr);
			}
		}
	}
}
