/*
 * Exception for plugin errors that carries the ID of the plugin involved. GetObjectData writes the
 * ID into the serialization data under a fixed key, and the protected serialization constructor
 * reads it back, so both sides must keep using the same key. The one-argument constructor leaves
 * the ID null.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using System.Runtime.Serialization;


namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Базовый класс для исключений плагинов webgate.
	/// </summary>
	[Serializable]
	public class WebGatePluginException : WebGateException,ISerializable
	{
		#region Constructors/Destructors/Cctors

		/// <exclude/>
		protected WebGatePluginException(string message) : base(message)
		{
		}

		/// <exclude/>
		public WebGatePluginException(string message, string pluginID) : base(message)
		{
			this.pluginID = pluginID;
		}

		/// <exclude/>
		public WebGatePluginException(string message, Exception innerException, string pluginID)
			: base(message, innerException)
		{
			this.pluginID = pluginID;
		}
		/// <exclude/>
		protected WebGatePluginException(SerializationInfo si, StreamingContext ctx):base(si, ctx)
		{
			if(si==null)
				throw new ArgumentNullException("si");
			// GetValue throws if the key is absent, so serialized data without the ID cannot be
			// read back as this type.
			this.pluginID = (string)si.GetValue(KeyPluginID,typeof(string));
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Возвращает PluginID плагина, при работе которого произошла ошибка.
		/// </summary>
		public string PluginID
		{
			get { return pluginID; }
		}

		public override void GetObjectData(SerializationInfo si, StreamingContext context)
		{
			if(si==null)
				throw new ArgumentNullException("si");
			// The base call stores the inherited exception state, and the ID is added next to it.
			base.GetObjectData(si, context);
			si.AddValue(KeyPluginID, this.pluginID);
		}
		#endregion

		#region Private Variables
		
		/// <summary>
		/// Название параметра в объекте сериализаци.
		/// </summary>
		private const string KeyPluginID = "KeyPluginID";
		private string pluginID;

		#endregion
	}
}
