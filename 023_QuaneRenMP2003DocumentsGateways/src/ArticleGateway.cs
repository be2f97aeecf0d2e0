/*
 * Loads catalogue rows into typed ArticleDataSet tables: products, units, packs, barcodes, pack
 * prices, composition cards with their ingredients, and product links to extra groups. Each public
 * Load method locks the shared data provider, clears the target table, writes parameter values
 * into a prepared query, and passes the table and query to dataProvider.LoadData. Most prepared
 * queries are built once per gateway instance by the static factory methods when the fields are
 * initialised, so every call on that instance reuses and overwrites the same parameter objects.
 * Name searches by fragment are the exception: they build a new query on every call. The SQL text
 * is assembled with String.Format from SyncConst table and column names, and every query keeps
 * only rows whose deletion-flag column equals 0.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using System.Data.Common;
using QuaneRen.MP2003.Documents.DataSets;

namespace QuaneRen.MP2003.Documents.Gateways
{
    /// <summary>
    /// Holds one prepared query per lookup. The public Load methods fill in its parameters and run
    /// it against the provider passed to the constructor.
    /// </summary>
    public class ArticleGateway : Gateway
    {
        # region Внутренние запросы к базе данных.

        /// <summary>
        /// Each field is created by its static factory once per instance and then shared by all
        /// calls. A call overwrites the query's parameter values, so the write and the following
        /// LoadData must stay inside the same lock or two threads could run each other's values.
        /// </summary>
        private PrepQuery loadArtByIDQuery = GetArtByIDQuery();
        private PrepQuery loadArtByCodeQuery = GetArtByCodeQuery();
        private PrepQuery loadArtByNameQuery = GetArtByNameQuery();
        private PrepQuery grpArtListQuery = GetGrpArtListQuery();
        private PrepQuery extGrpArtListQuery = GetExtGrpArtListQuery();
        private PrepQuery loadUnitQuery = GetUnitQuery();
        private PrepQuery loadPackByIDQuery = GetPackByIDQuery();
        private PrepQuery loadPackByArtIDQuery = GetPackByArtIDQuery();
        private PrepQuery loadPackByBarcodeQuery = GetPackByBarcodeQuery();
        private PrepQuery loadBarcByIDQuery = GetBarcByIDQuery();
        /// <summary>
        /// This query and the next one have no parameters, so their Load methods only clear the
        /// table and run them.
        /// </summary>
        private PrepQuery loadAllBarcQuery = GetAllBarcQuery();
        private PrepQuery loadAllUnitQuery = GetAllUnitQuery();
        private PrepQuery loadPackPriceQuery = GetPackPriceQuery();
        private PrepQuery loadComposCardByIDQuery = GetComposCardByIDQuery();
        private PrepQuery loadComposIngrByCardIDQuery = GetComposIngrByCardIDQuery();
        private PrepQuery loadArtExtGrpQuery = GetArtExtGrpQuery();

        #endregion

        # region Конструкторы.

        /// <summary>
        /// Создает объект класса ArticleGateway.
        /// </summary>
        /// <param name="dataProvider">Провайдер для доступа к данным.</param>
        public ArticleGateway(DataProvider dataProvider) : base(dataProvider) {}

        # endregion

        # region Методы доступа к базе данных.

        /// <summary>
        /// Загружает запись об изделии по ID.
        /// </summary>
        /// <param name="artID">ID изделия.</param>
        /// <param name="table">Загружаемый ARTDataTable.</param>
        public void LoadArtByID(int artID, ArticleDataSet.ARTDataTable table)
        {
            // Every Load method locks the provider object itself. This serialises them with each
            // other and with any other code that locks the same provider, and so protects the
            // shared prepared queries between SetValue and LoadData.
            lock (dataProvider)
            {
                // The table is cleared before loading, so rows from an earlier call on the same
                // table do not remain alongside the new result.
                table.Clear();
                // The key is the same constant the parameter was registered under in
                // GetArtByIDQuery. A different key would not reach the placeholder in the SQL.
                loadArtByIDQuery.Parameters.SetValue(SyncConst.ART.ArtID, artID);
                dataProvider.LoadData(table, loadArtByIDQuery);
            }
        }

        /// <summary>
        /// Загружает запись об изделии по artCode.
        /// </summary>
        /// <param name="artCode">Код изделия.</param>
        /// <param name="table">Загружаемый ARTDataTable.</param>
        public void LoadArtByCode(int artCode, ArticleDataSet.ARTDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                loadArtByCodeQuery.Parameters.SetValue(SyncConst.ART.ArtCode, artCode);
                dataProvider.LoadData(table, loadArtByCodeQuery);
            }
        }

        /// <summary>
        /// Загружает запись об изделии по artName.
        /// </summary>
        /// <param name="artName">Имя изделия.</param>
        /// <param name="table">Загружаемый ARTDataTable.</param>
        public void LoadArtByName(string artName, ArticleDataSet.ARTDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                loadArtByNameQuery.Parameters.SetValue(SyncConst.ART.ArtName, artName);
                dataProvider.LoadData(table, loadArtByNameQuery);
            }
        }

        /// <summary>
        /// Prefix search. GetArtBySubNameQuery with useStartWith true binds the pattern fragment +
        /// "%", so "Tea" matches names beginning with "Tea". The query is built fresh here, so no
        /// shared parameter state is involved, but the lock still serialises use of the provider.
        /// </summary>
        public void LoadArtByNameStart(string artSubName, ArticleDataSet.ARTDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // A null artSubName throws inside GetArtBySubNameQuery when Replace is called,
                // after the table has already been cleared.
                PrepQuery q = GetArtBySubNameQuery(artSubName, true);
                dataProvider.LoadData(table, q);
            }
        }

        /// <summary>
        /// Same prefix search as the overload above, but topCount is handed on to the provider's
        /// three-argument LoadData together with the query.
        /// </summary>
        public void LoadArtByNameStart(string artSubName, ArticleDataSet.ARTDataTable table, int topCount)
        {
            lock (dataProvider)
            {
                table.Clear();
                PrepQuery q = GetArtBySubNameQuery(artSubName, true);
                dataProvider.LoadData(table, q, topCount);
            }
        }

        /// <summary>
        /// Substring search. With useStartWith false the bound pattern is "%" + fragment + "%", so
        /// "Tea" matches any name containing "Tea".
        /// </summary>
        public void LoadArtBySubName(string artSubName, ArticleDataSet.ARTDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                PrepQuery q = GetArtBySubNameQuery(artSubName, false);
                dataProvider.LoadData(table, q);
            }
        }

        /// <summary>
        /// Same substring search, with topCount passed through to the provider's LoadData overload.
        /// </summary>
        public void LoadArtBySubName(string artSubName, ArticleDataSet.ARTDataTable table, int topCount)
        {
            lock (dataProvider)
            {
                table.Clear();
                PrepQuery q = GetArtBySubNameQuery(artSubName, false);
                dataProvider.LoadData(table, q, topCount);
            }
        }

        /// <summary>
        /// Загружает требуемую группу изделий.
        /// </summary>
        /// <param name="grpID">ID группы.</param>
        /// <param name="table">Загружаемый ARTDataTable.</param>
        public void LoadGrpArt(int grpID, ArticleDataSet.ARTDataTable table)
        {
            // The group query also joins the tax-group table, so products whose tax group is
            // marked deleted are left out even when they belong to the group.
            lock (dataProvider)
            {
                table.Clear();
                grpArtListQuery.Parameters.SetValue(SyncConst.ART.GrpID, grpID);
                dataProvider.LoadData(table, grpArtListQuery);
            }
        }

        /// <summary>
        /// Загружает требуемую доп. группу изделий.
        /// </summary>
        /// <param name="extGrpID">ID доп. группы.</param>
        /// <param name="table">Загружаемый ARTDataTable.</param>
        public void LoadExtGrpArt(int extGrpID, ArticleDataSet.ARTDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // The key comes from the link table's constants because GetExtGrpArtListQuery
                // registers its parameter on ArtExtGrp.ExtGrpID, not on a product column.
                extGrpArtListQuery.Parameters.SetValue(SyncConst.ArtExtGrp.ExtGrpID, extGrpID);
                dataProvider.LoadData(table, extGrpArtListQuery);
            }
        }

        /// <summary>
        /// Загружает требуемую единицу измерения изделия.
        /// </summary>
        /// <param name="unitID">ID единицы измерения.</param>
        /// <param name="table">Загружаемый UNITDataTable.</param>
        public void LoadUnit(int unitID, ArticleDataSet.UNITDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // Only an undeleted unit with this ID is returned. An unknown or deleted ID leaves
                // the table empty.
                loadUnitQuery.Parameters.SetValue(SyncConst.Unit.UnitID, unitID);
                dataProvider.LoadData(table, loadUnitQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы PACK по ID изделия.
        /// </summary>
        /// <param name="artID">ID изделия.</param>
        /// <param name="table">Загружаемый PACKDataTable.</param>
        public void LoadPackByArtID(int artID, ArticleDataSet.PACKDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // The pack queries join the unit table, so packs whose unit is deleted do not
                // appear.
                loadPackByArtIDQuery.Parameters.SetValue(SyncConst.Pack.ArtID, artID);
                dataProvider.LoadData(table, loadPackByArtIDQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы PACK по ID упаковки.
        /// </summary>
        /// <param name="packID">ID упаковки.</param>
        /// <param name="table">Загружаемый PACKDataTable.</param>
        public void LoadPackByID(int packID, ArticleDataSet.PACKDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                loadPackByIDQuery.Parameters.SetValue(SyncConst.Pack.PackID, packID);
                dataProvider.LoadData(table, loadPackByIDQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы PACK по штрихкоду.
        /// </summary>
        /// <param name="barcode">Штрихкод.</param>
        /// <param name="table">Загружаемый PACKDataTable.</param>
        public void LoadPackByBarcode(string barcode, ArticleDataSet.PACKDataTable table)
        {
            // The lock is taken and the table cleared before Trim runs. A null barcode therefore
            // throws NullReferenceException only after the table has been emptied.
            lock (dataProvider)
            {
                table.Clear();
                // Surrounding whitespace is dropped before binding, so " 4600 " is compared as
                // "4600" against the stored barcode body. The query uses plain equality, so no
                // other normalisation takes place.
                barcode = barcode.Trim();
                loadPackByBarcodeQuery.Parameters.SetValue(SyncConst.Exbarc.ExBarcBody, barcode);
                dataProvider.LoadData(table, loadPackByBarcodeQuery);
            }
        }

        /// <summary>
        /// Загружает требуемый BARCDataTable.
        /// </summary>
        /// <param name="barcID">ID кода.</param>
        /// <param name="table">Загружаемый BARCDataTable.</param>
        public void LoadBarcByID(int barcID, ArticleDataSet.BARCDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // Returns the undeleted barcode row with this ID, or nothing.
                loadBarcByIDQuery.Parameters.SetValue(SyncConst.Barc.BarcID, barcID);
                dataProvider.LoadData(table, loadBarcByIDQuery);
            }
        }

        /// <summary>
        /// Загружает весь BARCDataTable.
        /// </summary>
        /// <param name="table">Загружаемый BARCDataTable.</param>
        public void LoadAllBarc(ArticleDataSet.BARCDataTable table)
        {
            lock (dataProvider)
            {
                // The all-rows query has no parameters, so the load returns every undeleted
                // barcode row.
                table.Clear();
                dataProvider.LoadData(table, loadAllBarcQuery);
            }
        }

        /// <summary>
        /// Загружает весь UNITDataTable.
        /// </summary>
        /// <param name="table">Загружаемый UNITDataTable.</param>
        public void LoadAllUnit(ArticleDataSet.UNITDataTable table)
        {
            lock (dataProvider)
            {
                // Returns every unit whose deletion flag is 0. No parameter is set because the
                // query declares none.
                table.Clear();
                dataProvider.LoadData(table, loadAllUnitQuery);
            }
        }

        /// <summary>
        /// Загружает цену упаковки.
        /// </summary>
        /// <param name="packID">ID упаковки.</param>
        /// <param name="prcLevelID">ID уровня цен.</param>
        /// <param name="table">Загружаемый PACKPRCDataTable.</param>
        public void LoadPackPrc(int packID, int prcLevelID, ArticleDataSet.PACKPRCDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // Both parameters must be set before LoadData. The query filters on pack and price
                // level together, so a value left over from a previous call would silently narrow
                // the result.
                loadPackPriceQuery.Parameters.SetValue(SyncConst.PackPrc.PackID, packID);
                loadPackPriceQuery.Parameters.SetValue(SyncConst.PackPrc.PrcLevelID, prcLevelID);
                dataProvider.LoadData(table, loadPackPriceQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы COMPOSCARD по ID записи.
        /// </summary>
        /// <param name="composCardID">ID записи.</param>
        /// <param name="table">Загружаемый COMPOSCARDDataTable.</param>
        public void LoadComposCardByID(int composCardID, ArticleDataSet.COMPOSCARDDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // Loads the undeleted composition card with this ID.
                loadComposCardByIDQuery.Parameters.SetValue(SyncConst.ComposCard.ComposCardID, composCardID);
                dataProvider.LoadData(table, loadComposCardByIDQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы COMPOSINGR по ID разделки.
        /// </summary>
        /// <param name="composCardID">ID разделки.</param>
        /// <param name="table">Загружаемый COMPOSINGRDataTable.</param>
        public void LoadComposIngrByCartID(int composCardID, ArticleDataSet.COMPOSINGRDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // Loads every undeleted ingredient row whose card ID equals the argument. It does
                // not check that the card itself is undeleted.
                loadComposIngrByCardIDQuery.Parameters.SetValue(SyncConst.ComposIngr.ComposCardID, composCardID);
                dataProvider.LoadData(table, loadComposIngrByCardIDQuery);
            }
        }

        /// <summary>
        /// Загружает записи из таблицы ART_EXT_GRP по ID изделия.
        /// </summary>
        /// <param name="artID">ID изделия.</param>
        /// <param name="table">Загружаемый ARTEXTGRPDataTable.</param>
        public void LoadArtExtGrp(int artID, ArticleDataSet.ARTEXTGRPDataTable table)
        {
            lock (dataProvider)
            {
                table.Clear();
                // The key is the product table's ArtID constant, the name the parameter is declared
                // under.
                loadArtExtGrpQuery.Parameters.SetValue(SyncConst.ART.ArtID, artID);
                // The SQL filters through the product table, so links of a product that is missing
                // or marked deleted come back empty.
                dataProvider.LoadData(table, loadArtExtGrpQuery);
            }
        }

        #endregion

        # region Методы создания запросов к базе данных.

        /// <summary>
        /// Создает запрос, возвращающий требуемую группу изделий.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetGrpArtListQuery()
        {
            // Each factory fills a fresh parameter collection and SQL string and wraps them in a
            // PrepQuery. The result is stored in a field and reused for the lifetime of the
            // gateway.
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // {0} is the provider's parameter prefix, glued to a column name to form the
            // placeholder, so "{3}={0}{3}" compares column GrpID with a parameter named after
            // GrpID. The query returns product columns only, joined to tax groups on TaxGrpID,
            // with both the product and its tax group undeleted.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ART.GrpID,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID);

            // The parameter is registered with GrpID as its name, and that is the key LoadGrpArt
            // passes to SetValue.
            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.GrpID,
                SyncConst.ART.GrpID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий требуемую доп. группу изделий.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetExtGrpArtListQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Joins three tables. Each product is matched to its tax group and to link rows whose
            // ArtID equals the product's ArtID, the link's ExtGrpID must equal the parameter, and
            // all three rows must be undeleted. A product yields one result row per matching link
            // row.
            cmdText = String.Format(
                    "select {1}.* from {1},{2},{3} where {4}={0}{4} and {1}.{5}=0 and " +
                    "{1}.{6}={2}.{7} and {2}.{5}=0 and {3}.{8}={1}.{9} and {3}.{5}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ArtExtGrp.TableName,
                    SyncConst.ArtExtGrp.ExtGrpID,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID,
                    SyncConst.ArtExtGrp.ArtID,
                    SyncConst.ART.ArtID);

            // Registered on the link table's ExtGrpID, matching the key used in LoadExtGrpArt.
            prms.Add(new QueryParam(
                SyncConst.ArtExtGrp.TableName,
                SyncConst.ArtExtGrp.ExtGrpID,
                SyncConst.ArtExtGrp.ExtGrpID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из ARTDataTable по ID.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetArtByIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Same shape as the group query, but filtered on ArtID. At most one product is
            // returned if IDs are unique, and none if the product or its tax group is deleted.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ART.ArtID,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID);

            // Registered under ART.ArtID, the key LoadArtByID uses when it sets the value.
            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.ArtID,
                SyncConst.ART.ArtID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из ARTDataTable по артикулу.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetArtByCodeQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Same join and deletion filters, filtered on the product code with equality.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ART.ArtCode,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID);

            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.ArtCode,
                SyncConst.ART.ArtCode));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из ARTDataTable по имени изделия.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetArtByNameQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Exact name equality. Partial matches are handled by GetArtBySubNameQuery, which uses
            // LIKE instead.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ART.ArtName,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID);

            // Registered under ART.ArtName, the key LoadArtByName sets.
            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.ArtName,
                SyncConst.ART.ArtName));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Builds a new, already-bound query on every call instead of a cached one, because the
        /// pattern depends on the argument and on the search mode.
        /// </summary>
        private static PrepQuery GetArtBySubNameQuery(string artSubName, bool useStartWith)
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Each "%" in the user text is prefixed with a backslash, so "50%" becomes "50\%".
            // This keeps a percent sign typed by the user from being taken as the wildcard the
            // method adds itself.
            artSubName = artSubName.Replace("%", "\\%");

            string pref = "";

            // A prefix search needs no leading wildcard. A substring search gets "%" in front so
            // the fragment may appear anywhere in the name.
            if (!useStartWith)
            {
                pref = "%";
            }

            // Same product and tax-group join and deletion filters as the other product queries,
            // but the name is compared with LIKE against the parameter.
            cmdText = String.Format(
                "select {1}.* from {1},{2} where {3} like {0}{3} and {1}.{4}=0 and " +
                "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.TaxGrp.TableName,
                    SyncConst.ART.ArtName,
                    SyncConst.DelFlagField,
                    SyncConst.ART.TaxGrpID,
                    SyncConst.TaxGrp.TaxGrpID);

            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.ArtName,
                SyncConst.ART.ArtName));

            // The value is set here rather than by the caller. For example, "ab" with useStartWith
            // false binds "%ab%", and "50%" with useStartWith true binds "50\%%". An empty
            // fragment binds "%" or "%%", which matches every undeleted product name.
            PrepQuery query = new PrepQuery(cmdText, prms);
            query.Parameters.SetValue(SyncConst.ART.ArtName, pref + artSubName + "%");

            return query;
        }

        /// <summary>
        /// Создает запрос, возвращающий требуемую единицу измерения изделия.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetUnitQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Single-table lookup: the unit with the given ID whose deletion flag is 0.
            cmdText = String.Format(
                    "select * from {1} where {2}={0}{2} and {3}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Unit.TableName,
                    SyncConst.Unit.UnitID,
                    SyncConst.DelFlagField);

            prms.Add(new QueryParam(
                SyncConst.Unit.TableName,
                SyncConst.Unit.UnitID,
                SyncConst.Unit.UnitID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из PACKDataTable по ID.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetPackByIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Returns pack columns for the given PackID, joined to units on UnitID. Both the pack
            // and its unit must be undeleted.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Pack.TableName,
                    SyncConst.Unit.TableName,
                    SyncConst.Pack.PackID,
                    SyncConst.DelFlagField,
                    SyncConst.Pack.UnitID,
                    SyncConst.Unit.UnitID);

            // Registered under Pack.PackID, the key LoadPackByID sets.
            prms.Add(new QueryParam(
                SyncConst.Pack.TableName,
                SyncConst.Pack.PackID,
                SyncConst.Pack.PackID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из PACKDataTable по ID изделия.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetPackByArtIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Same join as the pack-by-ID query, filtered on the pack's ArtID, so a product with
            // several packs returns several rows.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{5}={2}.{6} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Pack.TableName,
                    SyncConst.Unit.TableName,
                    SyncConst.Pack.ArtID,
                    SyncConst.DelFlagField,
                    SyncConst.Pack.UnitID,
                    SyncConst.Unit.UnitID);

            prms.Add(new QueryParam(
                SyncConst.Pack.TableName,
                SyncConst.Pack.ArtID,
                SyncConst.Pack.ArtID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из PACKDataTable по штрихкоду.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetPackByBarcodeQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // The barcode row must match the body exactly and be undeleted. Its PackID selects the
            // pack, which must be undeleted, and the pack's unit must be undeleted too. Only pack
            // columns are returned, one row per matching barcode row.
            cmdText = String.Format(
                    "select {1}.* from {1},{2},{3} where {4}={0}{4} and {2}.{5}=0 and " +
                    "{2}.{6}={1}.{7} and {1}.{5}=0 and {1}.{8}={3}.{9} and {3}.{5}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Pack.TableName,
                    SyncConst.Exbarc.TableName,
                    SyncConst.Unit.TableName,
                    SyncConst.Exbarc.ExBarcBody,
                    SyncConst.DelFlagField,
                    SyncConst.Exbarc.PackID,
                    SyncConst.Pack.PackID,
                    SyncConst.Pack.UnitID,
                    SyncConst.Unit.UnitID);

            // Registered on the barcode table's body column, matching the key LoadPackByBarcode
            // uses after trimming.
            prms.Add(new QueryParam(
                SyncConst.Exbarc.TableName,
                SyncConst.Exbarc.ExBarcBody,
                SyncConst.Exbarc.ExBarcBody));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий запись из BARCDataTable по ID кода.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetBarcByIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Single-table lookup of an undeleted barcode row by its ID.
            cmdText = String.Format(
                    "select * from {1} where {2}={0}{2} and {3}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Barc.TableName,
                    SyncConst.Barc.BarcID,
                    SyncConst.DelFlagField);

            prms.Add(new QueryParam(
                SyncConst.Barc.TableName,
                SyncConst.Barc.BarcID,
                SyncConst.Barc.BarcID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из BARCDataTable.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetAllBarcQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // No placeholder appears in this SQL and no parameter is added, so the query selects
            // every barcode row whose deletion flag is 0.
            cmdText = String.Format(
                    "select * from {1} where {2}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Barc.TableName,
                    SyncConst.DelFlagField);

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из UNITDataTable.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetAllUnitQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Same pattern for units: every undeleted unit, with an empty parameter collection.
            cmdText = String.Format(
                    "select * from {1} where {2}=0",
                    QueryParam.ParamsPref,
                    SyncConst.Unit.TableName,
                    SyncConst.DelFlagField);

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий цены упаковок.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetPackPriceQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Filters pack prices on both PackID and PrcLevelID and joins to the price-level table
            // on PrcLevelID. Both the price row and its price level must be undeleted, so a price
            // under a deleted level is not returned.
            cmdText = String.Format(
                    "select {1}.* from {1},{2} where {3}={0}{3} and {1}.{4}={0}{4} and {1}.{4}={2}.{5} and {1}.{6}=0 and {2}.{6}=0",
                    QueryParam.ParamsPref,
                    SyncConst.PackPrc.TableName,
                    SyncConst.PrcLevel.TableName,
                    SyncConst.PackPrc.PackID,
                    SyncConst.PackPrc.PrcLevelID,
                    SyncConst.PrcLevel.PrcLevelID,
                    SyncConst.DelFlagField);

            // Two parameters are registered, one per placeholder. LoadPackPrc sets each by its own
            // key, so the order of registration here does not decide which value goes where.
            prms.Add(new QueryParam(
                SyncConst.PackPrc.TableName,
                SyncConst.PackPrc.PackID,
                SyncConst.PackPrc.PackID));

            prms.Add(new QueryParam(
                SyncConst.PackPrc.TableName,
                SyncConst.PackPrc.PrcLevelID,
                SyncConst.PackPrc.PrcLevelID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из COMPOSCARD по ID разделки.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetComposCardByIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Returns the undeleted composition card whose ID equals the parameter.
            cmdText = String.Format(
                    "select * from {1} where {2}={0}{2} and {3}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ComposCard.TableName,
                    SyncConst.ComposCard.ComposCardID,
                    SyncConst.DelFlagField);

            prms.Add(new QueryParam(
                SyncConst.ComposCard.TableName,
                SyncConst.ComposCard.ComposCardID,
                SyncConst.ComposCard.ComposCardID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из COMPOSINGR по ID разделки.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetComposIngrByCardIDQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Filters ingredient rows on their card ID column. It does not join the card table, so
            // only the ingredient's own deletion flag is checked.
            cmdText = String.Format(
                    "select * from {1} where {2}={0}{2} and {3}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ComposIngr.TableName,
                    SyncConst.ComposIngr.ComposCardID,
                    SyncConst.DelFlagField);

            prms.Add(new QueryParam(
                SyncConst.ComposIngr.TableName,
                SyncConst.ComposIngr.ComposCardID,
                SyncConst.ComposIngr.ComposCardID));

            return new PrepQuery(cmdText, prms);
        }

        /// <summary>
        /// Создает запрос, возвращающий записи из ART_EXT_GRP по ID изделия.
        /// </summary>
        /// <returns>Объект PrepQuery.</returns>
        private static PrepQuery GetArtExtGrpQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string cmdText = "";

            // Selects link-table columns only. The product table is used to apply the ArtID filter
            // and to require an undeleted product, and the link rows are joined on ArtID and must
            // be undeleted themselves.
            cmdText = String.Format(
                    "select {2}.* from {1},{2} where {1}.{3}={0}{3} and {1}.{4}=0 and " +
                    "{1}.{3}={2}.{5} and {2}.{4}=0",
                    QueryParam.ParamsPref,
                    SyncConst.ART.TableName,
                    SyncConst.ArtExtGrp.TableName,
                    SyncConst.ART.ArtID,
                    SyncConst.DelFlagField,
                    SyncConst.ArtExtGrp.ArtID);

            // The parameter is registered on the product table's ArtID rather than the link
            // table's, which is why LoadArtExtGrp sets it with SyncConst.ART.ArtID.
            prms.Add(new QueryParam(
                SyncConst.ART.TableName,
                SyncConst.ART.ArtID,
                SyncConst.ART.ArtID));

            return new PrepQuery(cmdText, prms);
        }

        #endregion
    }
}
