/*
 * Turns a table of binary property rows into a BinaryPropertyDictionary keyed by the
 * BinaryProperty PropertyKey enum. Each row supplies a numeric key, a data id, a name and an
 * optional byte payload. A row whose key is not a declared enum member is dropped.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class BinaryDataMapper
    {
        public static BinaryPropertyDictionary MapBinaryProperties(DataTable sourceTable)
        {
            BinaryPropertyDictionary propertyDictionary = new BinaryPropertyDictionary();
            foreach (DataRow row in sourceTable.Rows)
            {
                int propKeyInt = Convert.ToInt32(row[SyncConst.BinaryProperty.BinPropertyKey]);
                // For example, if 99 is not a declared key, a row with key 99 adds nothing to the
                // dictionary.
                if (Enum.IsDefined(typeof(SyncConst.BinaryProperty.PropertyKey), propKeyInt))
                {
                    int binDataId = Convert.ToInt32(row[SyncConst.BinaryData.BinaryDataId]);
                    string binDataName = (string)row[SyncConst.BinaryData.BinaryDataName];
                    byte[] binDataValue = null;
                    // A NULL payload becomes a null array instead of failing the byte[] cast.
                    if (!row.IsNull(SyncConst.BinaryData.BinaryDataVal))
                    {
                        binDataValue = (byte[])row[SyncConst.BinaryData.BinaryDataVal];
                    }
                    propertyDictionary.Add(
                      (SyncConst.BinaryProperty.PropertyKey)propKeyInt,
                      new BinaryProperty(binDataId, binDataValue, binDataName));
                }
            }
            return propertyDictionary;
        }
    }
}
