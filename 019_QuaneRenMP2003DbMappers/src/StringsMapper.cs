/*
 * Gathers string property rows into a StringPropertyDictionary keyed by the StrProperty
 * PropertyKey enum; a row whose numeric key is not a declared member is skipped.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class StringsMapper
    {
        public static StringPropertyDictionary MapStringProperties(DataTable sourceTable)
        {
            StringPropertyDictionary propertyDictionary = new StringPropertyDictionary();
            foreach (DataRow row in sourceTable.Rows)
            {
                int propKeyInt = Convert.ToInt32(row[SyncConst.StrProperty.StrPropertyKey]);
                if (Enum.IsDefined(typeof(SyncConst.StrProperty.PropertyKey), propKeyInt))
                {
                    int stringId = Convert.ToInt32(row[SyncConst.Strings.StringID]);
                    // The name is required, since a direct cast throws on DBNull, while the value
                    // column is optional.
                    string stringName = (string)row[SyncConst.Strings.StringName];
                    string stringValue = null;
                    // Checking IsNull first is what lets a NULL value become a null string;
                    // casting DBNull to string would throw.
                    if (!row.IsNull(SyncConst.Strings.StringVal))
                    {
                        stringValue = (string)row[SyncConst.Strings.StringVal];
                    }
                    propertyDictionary.Add(
                      (SyncConst.StrProperty.PropertyKey)propKeyInt,
                      new StringProperty(stringId, stringValue, stringName));
                }
            }
            return propertyDictionary;
        }
    }
}
