using System;
using System.Collections.Specialized;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState
{
	/// <summary>
	/// A state query of the plug-in (/<PluginID>/<Name>?AccessID=…): its settings (connection, activity, access
	/// markers), built once by Iniialize, run on a connected provider as a DataSet.
	/// </summary>
	public interface IWGMPStateQuery : IDisposable
	{
		string ID { get; }

		string Name { get; }

		string Description { get; }

		int ConnectionID { get; }

		bool IsActive { get; set; }

		string[] Markers { get; set; }

		bool IsInitialized { get; }

		WGMPStateQueryParam[] QueryParams { get; }

		void Iniialize();

		DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body);

		/// <summary>The query runs on a connection of its own (not the shared one).</summary>
		bool IsNeedExclusiveConnection(NameValueCollection queryParams);
	}

	/// <summary>
	/// A URL parameter of a query: its name and whether the query needs it.
	/// </summary>
	public class WGMPStateQueryParam
	{
		public WGMPStateQueryParam(string name, bool isRequired)
		{
			Name = name;
			IsRequired = isRequired;
		}

		public string Name { get; private set; }

		public bool IsRequired { get; private set; }
	}
}
