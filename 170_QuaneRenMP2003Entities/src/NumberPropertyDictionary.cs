/*
 * Dictionary from numeric property key to NumberProperty as a named serializable class; the
 * protected constructor hands SerializationInfo to Dictionary for deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Свойства группы свойств (NumberProperty) по ключу свойства.
	/// </summary>
	[Serializable]
	public class NumberPropertyDictionary : Dictionary<SyncConst.NumProperty.PropertyKey, NumberProperty>
	{
		public NumberPropertyDictionary()
		{
		}

		protected NumberPropertyDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
