/*
 * A typed DataSet with three tables: server settings keyed by an integer, aliases keyed by a Guid,
 * and per-alias parameters keyed by the pair of alias Guid and integer key. The constructor
 * creates and adds the tables, then links Alias to AliasParam through a constrained relation, so
 * every parameter row needs an existing alias. Each table overrides row creation so that NewRow
 * and Rows.Find hand back its own typed row class. Each row class caches its owning table to reach
 * the column objects. String values read back as an empty string when the cell holds DBNull.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.MPASPServer
{
    /// <summary>
    /// Типизированный набор данных файла настроек MPASPServerSettings.xml: параметры сервера
    /// (SettingParam: ключ <see cref="SettingsSupport.SettingKey"/> - значение), алиасы (Alias) и
    /// их параметры (AliasParam: алиас, ключ <see cref="SettingsSupport.AliasParamKey"/> - значение).
    /// Удаление алиаса удаляет и его параметры.
    /// </summary>
    public class SettingsDataSet : DataSet
    {
        private SettingParamDataTable tableSettingParam;
        private AliasDataTable tableAlias;
        private AliasParamDataTable tableAliasParam;

        public SettingsDataSet()
        {
            // DataSetName becomes the root element name when the set is written to or read from
            // XML.
            this.DataSetName = "SettingsDataSet";
            this.tableSettingParam = new SettingParamDataTable();
            this.tableAlias = new AliasDataTable();
            this.tableAliasParam = new AliasParamDataTable();
            // Tables must be in this DataSet before the relation is built, because a DataRelation
            // needs parent and child columns from the same DataSet.
            this.Tables.Add(this.tableSettingParam);
            this.Tables.Add(this.tableAlias);
            this.Tables.Add(this.tableAliasParam);

            // The final true creates constraints: a unique constraint on Alias.AliasID and a
            // foreign key on AliasParam.AliasID. The foreign key's default delete rule is Cascade,
            // so deleting an alias takes its parameter rows with it, and adding a parameter for an
            // unknown alias throws.
            DataRelation relation = new DataRelation("Alias_AliasParam",
                this.tableAlias.AliasIDColumn, this.tableAliasParam.AliasIDColumn, true);
            this.Relations.Add(relation);
        }

        /// <summary>
        /// Параметры сервера
        /// </summary>
        public SettingParamDataTable SettingParam
        {
            get { return this.tableSettingParam; }
        }

        /// <summary>
        /// Алиасы
        /// </summary>
        public AliasDataTable Alias
        {
            get { return this.tableAlias; }
        }

        /// <summary>
        /// Параметры алиасов
        /// </summary>
        public AliasParamDataTable AliasParam
        {
            get { return this.tableAliasParam; }
        }

        #region SettingParam

        public class SettingParamDataTable : DataTable
        {
            private DataColumn columnParamKey;
            private DataColumn columnParamValue;

            public SettingParamDataTable() : base("SettingParam")
            {
                this.columnParamKey = new DataColumn("ParamKey", typeof(int));
                this.columnParamValue = new DataColumn("ParamValue", typeof(string));
                this.Columns.Add(this.columnParamKey);
                this.Columns.Add(this.columnParamValue);
                this.columnParamKey.AllowDBNull = false;
                // The primary key makes ParamKey unique, so a second row with the same key throws
                // ConstraintException on Rows.Add. It is also the index that Rows.Find searches.
                this.PrimaryKey = new DataColumn[] { this.columnParamKey };
            }

            public DataColumn ParamKeyColumn
            {
                get { return this.columnParamKey; }
            }

            public DataColumn ParamValueColumn
            {
                get { return this.columnParamValue; }
            }

            /// <summary>
            /// Returns null when no row has this key.
            /// </summary>
            public SettingParamRow FindByParamKey(int paramKey)
            {
                return (SettingParamRow)this.Rows.Find(paramKey);
            }

            /// <summary>
            /// ItemArray fills the columns in the order they were added (key, then value). The row
            /// joins the table only at Rows.Add, where a duplicate key throws. For example,
            /// AddSettingParamRow(5, "a") followed by AddSettingParamRow(5, "b") fails on the
            /// second call.
            /// </summary>
            public SettingParamRow AddSettingParamRow(int paramKey, string paramValue)
            {
                SettingParamRow row = (SettingParamRow)this.NewRow();
                row.ItemArray = new object[] { paramKey, paramValue };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Clone and Copy build the new table through this override, so copies keep the typed
            /// table class.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new SettingParamDataTable();
            }

            /// <summary>
            /// This makes NewRow return SettingParamRow, which the cast in AddSettingParamRow and
            /// FindByParamKey relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingParamRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SettingParamRow);
            }
        }

        public class SettingParamRow : DataRow
        {
            private SettingParamDataTable table;

            /// <summary>
            /// The builder has already attached the row to its table, so Table is set here and can
            /// be cast to the typed table.
            /// </summary>
            internal SettingParamRow(DataRowBuilder builder) : base(builder)
            {
                this.table = (SettingParamDataTable)this.Table;
            }

            public int ParamKey
            {
                // The column rejects nulls, so a row stored in the table always holds an int here.
                get { return (int)this[this.table.ParamKeyColumn]; }
                set { this[this.table.ParamKeyColumn] = value; }
            }

            /// <summary>
            /// Значение параметра; отсутствующее значение читается пустой строкой
            /// </summary>
            public string ParamValue
            {
                get { return IsNull(this.table.ParamValueColumn) ? string.Empty : (string)this[this.table.ParamValueColumn]; }
                set { this[this.table.ParamValueColumn] = value; }
            }
        }

        #endregion

        #region Alias

        public class AliasDataTable : DataTable
        {
            private DataColumn columnAliasID;
            private DataColumn columnAliasName;

            public AliasDataTable() : base("Alias")
            {
                // Guid identifiers let aliases be renamed without changing the key that AliasParam
                // rows point to.
                this.columnAliasID = new DataColumn("AliasID", typeof(Guid));
                this.columnAliasName = new DataColumn("AliasName", typeof(string));
                this.Columns.Add(this.columnAliasID);
                this.Columns.Add(this.columnAliasName);
                this.columnAliasID.AllowDBNull = false;
                this.PrimaryKey = new DataColumn[] { this.columnAliasID };
            }

            public DataColumn AliasIDColumn
            {
                get { return this.columnAliasID; }
            }

            public DataColumn AliasNameColumn
            {
                get { return this.columnAliasName; }
            }

            public AliasRow FindByAliasID(Guid aliasID)
            {
                // Returns null when no alias has this identifier.
                return (AliasRow)this.Rows.Find(aliasID);
            }

            public AliasRow AddAliasRow(Guid aliasID, string aliasName)
            {
                AliasRow row = (AliasRow)this.NewRow();
                // The name may be null; AliasName then reads back as an empty string.
                row.ItemArray = new object[] { aliasID, aliasName };
                this.Rows.Add(row);
                return row;
            }

            public void RemoveAliasRow(AliasRow row)
            {
                // Through the Alias_AliasParam relation, removing an alias also removes its
                // AliasParam rows.
                this.Rows.Remove(row);
            }

            protected override DataTable CreateInstance()
            {
                return new AliasDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AliasRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(AliasRow);
            }
        }

        public class AliasRow : DataRow
        {
            private AliasDataTable table;

            internal AliasRow(DataRowBuilder builder) : base(builder)
            {
                this.table = (AliasDataTable)this.Table;
            }

            public Guid AliasID
            {
                get { return (Guid)this[this.table.AliasIDColumn]; }
                set { this[this.table.AliasIDColumn] = value; }
            }

            public string AliasName
            {
                get { return IsNull(this.table.AliasNameColumn) ? string.Empty : (string)this[this.table.AliasNameColumn]; }
                set { this[this.table.AliasNameColumn] = value; }
            }
        }

        #endregion

        #region AliasParam

        public class AliasParamDataTable : DataTable
        {
            private DataColumn columnAliasID;
            private DataColumn columnParamKey;
            private DataColumn columnParamValue;

            public AliasParamDataTable() : base("AliasParam")
            {
                // The column names match those in Alias, and AliasID is the child side of the
                // relation created by the DataSet constructor.
                this.columnAliasID = new DataColumn("AliasID", typeof(Guid));
                this.columnParamKey = new DataColumn("ParamKey", typeof(int));
                this.columnParamValue = new DataColumn("ParamValue", typeof(string));
                this.Columns.Add(this.columnAliasID);
                this.Columns.Add(this.columnParamKey);
                this.Columns.Add(this.columnParamValue);
                this.columnAliasID.AllowDBNull = false;
                this.columnParamKey.AllowDBNull = false;
                // The composite key makes the pair unique rather than each part. Rows (A,1) and
                // (B,1) may coexist, but adding (A,1) twice throws.
                this.PrimaryKey = new DataColumn[] { this.columnAliasID, this.columnParamKey };
            }

            public DataColumn AliasIDColumn
            {
                get { return this.columnAliasID; }
            }

            public DataColumn ParamKeyColumn
            {
                get { return this.columnParamKey; }
            }

            public DataColumn ParamValueColumn
            {
                get { return this.columnParamValue; }
            }

            public AliasParamRow FindByAliasIDParamKey(Guid aliasID, int paramKey)
            {
                // Key values must be given in primary key order: alias first, then parameter key.
                // Returns null when the pair is absent.
                return (AliasParamRow)this.Rows.Find(new object[] { aliasID, paramKey });
            }

            public AliasParamRow AddAliasParamRow(Guid aliasID, int paramKey, string paramValue)
            {
                AliasParamRow row = (AliasParamRow)this.NewRow();
                // Rows.Add checks both the composite key and the foreign key, so the alias must
                // already be in the Alias table.
                row.ItemArray = new object[] { aliasID, paramKey, paramValue };
                this.Rows.Add(row);
                return row;
            }

            protected override DataTable CreateInstance()
            {
                return new AliasParamDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new AliasParamRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(AliasParamRow);
            }
        }

        public class AliasParamRow : DataRow
        {
            private AliasParamDataTable table;

            internal AliasParamRow(DataRowBuilder builder) : base(builder)
            {
                this.table = (AliasParamDataTable)this.Table;
            }

            public Guid AliasID
            {
                get { return (Guid)this[this.table.AliasIDColumn]; }
                set { this[this.table.AliasIDColumn] = value; }
            }

            public int ParamKey
            {
                get { return (int)this[this.table.ParamKeyColumn]; }
                set { this[this.table.ParamKeyColumn] = value; }
            }

            public string ParamValue
            {
                get { return IsNull(this.table.ParamValueColumn) ? string.Empty : (string)this[this.table.ParamValueColumn]; }
                set { this[this.table.ParamValueColumn] = value; }
            }
        }

        #endregion
    }
}
