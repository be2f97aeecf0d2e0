/*
 * Collects numeric property rows into a NumberPropertyDictionary keyed by the NumProperty
 * PropertyKey enum, skipping any row whose key value is not a declared member.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class NumbersMapper
    {
        public static NumberPropertyDictionary MapNumberProperties(DataTable sourceTable)
        {
            NumberPropertyDictionary propertyDictionary = new NumberPropertyDictionary();
            foreach (DataRow row in sourceTable.Rows)
            {
                int propKeyInt = Convert.ToInt32(row[SyncConst.NumProperty.NumPropertyKey]);
                if (Enum.IsDefined(typeof(SyncConst.NumProperty.PropertyKey), propKeyInt))
                {
                    int NumberId = Convert.ToInt32(row[SyncConst.Numbers.NumberID]);
                    // The value, id and name are all required: Convert.ToInt32 throws on DBNull,
                    // and so does the direct cast to string for the name.
                    int NumberValue = Convert.ToInt32(row[SyncConst.Numbers.NumberVal]);
                    string NumberName = (string)row[SyncConst.Numbers.NumberName];
                    propertyDictionary.Add(
                      (SyncConst.NumProperty.PropertyKey)propKeyInt,
                      new NumberProperty(NumberId, NumberValue, NumberName));
                }
            }
            return propertyDictionary;
        }
    }
}
