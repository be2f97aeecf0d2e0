/*
 * Ties the DataSet XML settings controller to a database by exposing, as its settings storage, a
 * DbSettingsStorage built over the given database.
 */
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Settings{
	/// <summary>
	/// Контроллёр, который сериализует DataSet в string
	/// </summary>
	public class DbDataSetSettingsController : DataSetSettingsController 
	{
		public DbDataSetSettingsController(ISettingsConsumer<DataSet> eSettingsConsumer, IMPDataBase eDataBase) 
			: base(eSettingsConsumer) 
		{
			// The storage is built once here and kept for the life of the controller.
			storage = new DbSettingsStorage(eDataBase);
		}

		#region Protected Members

		/// <summary>
		/// Every call returns the same instance.
		/// </summary>
		protected override ISettingsStorage SettingsStorage { get { return storage; } }

		#endregion

		#region Private Variables

		private DbSettingsStorage storage;

		#endregion
	}
}
