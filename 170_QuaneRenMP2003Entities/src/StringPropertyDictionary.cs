/*
 * A serializable map from a property key to its StringProperty, with nothing added to the base
 * Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Свойства группы свойств (StringProperty) по ключу свойства.
	/// </summary>
	[Serializable]
	public class StringPropertyDictionary : Dictionary<SyncConst.StrProperty.PropertyKey, StringProperty>
	{
		public StringPropertyDictionary()
		{
		}

		/// <summary>
		/// Dictionary implements ISerializable, so a serializable subclass needs this constructor
		/// to be rebuilt during deserialization.
		/// </summary>
		protected StringPropertyDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
