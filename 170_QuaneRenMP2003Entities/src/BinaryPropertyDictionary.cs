/*
 * Dictionary from binary property key to BinaryProperty as a named serializable class; the
 * protected constructor hands SerializationInfo to Dictionary so the runtime can deserialize it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Свойства группы свойств (BinaryProperty) по ключу свойства.
	/// </summary>
	[Serializable]
	public class BinaryPropertyDictionary : Dictionary<SyncConst.BinaryProperty.PropertyKey, BinaryProperty>
	{
		public BinaryPropertyDictionary()
		{
		}

		protected BinaryPropertyDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
