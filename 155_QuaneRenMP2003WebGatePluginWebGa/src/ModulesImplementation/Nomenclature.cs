/*
 * Returns the priced article list for the session's sales area. Articles are joined to their
 * non-deleted packs, to pack prices, and to the sales area through its price level. The result is
 * then narrowed by optional group, article and pack ids and sorted by article name. The profile's
 * UseAlternativeGroups flag picks one of two near-identical query builds, which differ in where
 * the group comes from. Each optional filter appends an AND clause and its matching query
 * parameter in the same step, keeping the SQL text and the parameter collection in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Возвращает номенклатуру. Принимает необязательный параметр GroupId
	/// </summary>
	internal class Nomenclature : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public Nomenclature()
			: base(NomenclatureConstants.MethodName, false)
		{
		}
		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		/// <returns></returns>
		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] {
																		 new IntegerParameter(NomenclatureConstants.GroupIdParameter, RequestSet.All,false,true),
																		 new IntegerParameter(NomenclatureConstants.ArtIdParameter, RequestSet.All,false,true),
																		 new IntegerParameter(NomenclatureConstants.PackIdParameter, RequestSet.All,false,true)
																}));
		}
		/// <summary>
		/// Обрабатывает модуль
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// In this branch the group is the article's own GRPID column.
			if (!MSUserSession.ProfileHelper.UseAlternativeGroups)
			{
				// The sales area is compared through a bound parameter named by the prefix plus
				// the sales-area id column. Later conditions are appended after this WHERE, and
				// the string ends with a space for them.
				String selectArticlesQuery =
					String.Format(@" SELECT ART.ARTID, ART.GRPID, ART.ARTNAME, 
  PACK.PACKID, PACK.PACKNAME, PACK.PACKDTYPE, PACK.QUANTMASK, PACKPRC.PACKPRICE
  FROM ART INNER JOIN PACK
   ON ART.ARTID = PACK.ARTID AND PACK.DELFLAG = 0
 INNER JOIN PACKPRC 
   ON PACK.PACKID = PACKPRC.PACKID AND PACKPRC.DELFLAG = 0
 INNER JOIN SAREA 
   ON PACKPRC.PRCLEVELID = SAREA.PRCLEVELID AND SAREA.DELFLAG = 0
   WHERE ART.DELFLAG = 0 AND SAREA.SAREAID = {0}{1} ", QueryParam.ParamsPref, SyncConst.SArea.SAreaID);
				// Taken from the user session rather than from the request, so the listed prices
				// are those of the session's own sales area.
				int sAreaId = MSUserSession.SAreaId;
				QueryParamCollection paramCollection = new QueryParamCollection();
				paramCollection.Add(new QueryParam(
					SyncConst.SArea.TableName,
					SyncConst.SArea.SAreaID,
					SyncConst.SArea.SAreaID,
					sAreaId));
				// Each filter clause has the form table.column = prefix+column, so the parameter
				// name equals the column name; for example GroupId=5 adds the group clause and a
				// parameter holding 5.
				if (parameterSet[NomenclatureConstants.GroupIdParameter].IsExist)
				{
					Int32 grpId = parameterSet[NomenclatureConstants.GroupIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.ART.TableName,
						SyncConst.ART.GrpID,
						SyncConst.ART.GrpID);

					paramCollection.Add(new QueryParam(
						SyncConst.ART.TableName,
						SyncConst.ART.GrpID,
						SyncConst.ART.GrpID,
						grpId));
				}
				// Условие на ArtId
				if (parameterSet[NomenclatureConstants.ArtIdParameter].IsExist)
				{
					Int32 artId = parameterSet[NomenclatureConstants.ArtIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.ART.TableName,
						SyncConst.ART.ArtID,
						SyncConst.ART.ArtID);
					paramCollection.Add(new QueryParam(
						SyncConst.ART.TableName,
						SyncConst.ART.ArtID,
						SyncConst.ART.ArtID,
						artId));
				}
				// Условие на PackId или ТМЦ по умолчанию
				if (parameterSet[NomenclatureConstants.PackIdParameter].IsExist)
				{
					Int32 packId = parameterSet[NomenclatureConstants.PackIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.Pack.TableName,
						SyncConst.Pack.PackID,
						SyncConst.Pack.PackID);
					paramCollection.Add(new QueryParam(
						SyncConst.Pack.TableName,
						SyncConst.Pack.PackID,
						SyncConst.Pack.PackID,
						packId));
				}
				else
				{
					// Without PackId only default packs are returned, one pack per article; with
					// PackId that pack is returned whether or not it is the default.
					selectArticlesQuery += String.Format(" AND {0}.{1} = 1 ", SyncConst.Pack.TableName, SyncConst.Pack.IsDefault);
				}

				// ORDER BY is appended only after every condition, because an AND clause placed
				// after it would not be valid SQL.
				selectArticlesQuery += " ORDER BY ART.ARTNAME ";
				PrepQuery artsQuery = new PrepQuery(selectArticlesQuery,
								paramCollection);
				// Данные о тмц
				DataTable artsTable = context.ExecSql(artsQuery);
				// An empty result still returns SuccessCode, with an empty table.
				return PrepareDataSet(ResultCodesConstants.SuccessCode, artsTable);
			}
			else
			{
				// Here GRPID in the result is ARTEXTGRP.EXTGRPID. The inner join drops articles
				// with no non-deleted ARTEXTGRP row, and an article in several external groups
				// comes back once per group.
				String selectArticlesQuery =
					String.Format(@" SELECT ART.ARTID, ARTEXTGRP.EXTGRPID AS GRPID, ART.ARTNAME, 
  PACK.PACKID, PACK.PACKNAME, PACK.PACKDTYPE, PACK.QUANTMASK, PACKPRC.PACKPRICE
  FROM ART INNER JOIN PACK
   ON ART.ARTID = PACK.ARTID AND PACK.DELFLAG = 0
 INNER JOIN PACKPRC 
   ON PACK.PACKID = PACKPRC.PACKID AND PACKPRC.DELFLAG = 0
 INNER JOIN SAREA 
   ON PACKPRC.PRCLEVELID = SAREA.PRCLEVELID AND SAREA.DELFLAG = 0
    
 INNER JOIN ARTEXTGRP ON ART.ARTID = ARTEXTGRP.ARTID AND ARTEXTGRP.DELFLAG = 0
  WHERE ART.DELFLAG = 0 AND SAREA.SAREAID = {0}{1} ",
								 QueryParam.ParamsPref, SyncConst.SArea.SAreaID);
				int sAreaId = MSUserSession.SAreaId;
				QueryParamCollection paramCollection = new QueryParamCollection();
				paramCollection.Add(new QueryParam(
					SyncConst.SArea.TableName,
					SyncConst.SArea.SAreaID,
					SyncConst.SArea.SAreaID,
					sAreaId));
				// GroupId filters on the external group id here, not on ART.GRPID.
				if (parameterSet[NomenclatureConstants.GroupIdParameter].IsExist)
				{
					Int32 grpId = parameterSet[NomenclatureConstants.GroupIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.ArtExtGrp.TableName,
						SyncConst.ArtExtGrp.ExtGrpID,
						SyncConst.ArtExtGrp.ExtGrpID);

					paramCollection.Add(new QueryParam(
						SyncConst.ArtExtGrp.TableName,
						SyncConst.ArtExtGrp.ExtGrpID,
						SyncConst.ArtExtGrp.ExtGrpID,
						grpId));
				}
				// Условие на ArtId
				if (parameterSet[NomenclatureConstants.ArtIdParameter].IsExist)
				{
					Int32 artId = parameterSet[NomenclatureConstants.ArtIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.ART.TableName,
						SyncConst.ART.ArtID,
						SyncConst.ART.ArtID);
					paramCollection.Add(new QueryParam(
						SyncConst.ART.TableName,
						SyncConst.ART.ArtID,
						SyncConst.ART.ArtID,
						artId));
				}
				// Условие на PackId или ТМЦ по умолчанию
				if (parameterSet[NomenclatureConstants.PackIdParameter].IsExist)
				{
					Int32 packId = parameterSet[NomenclatureConstants.PackIdParameter].AsInteger.IntValue;
					selectArticlesQuery += String.Format(
						" AND {1}.{2} = {0}{3} ",
						QueryParam.ParamsPref,
						SyncConst.Pack.TableName,
						SyncConst.Pack.PackID,
						SyncConst.Pack.PackID);
					paramCollection.Add(new QueryParam(
						SyncConst.Pack.TableName,
						SyncConst.Pack.PackID,
						SyncConst.Pack.PackID,
						packId));
				}
				else
				{
					// Same default-pack rule as in the first branch.
					selectArticlesQuery += String.Format(" AND {0}.{1} = 1 ", SyncConst.Pack.TableName, SyncConst.Pack.IsDefault);
				}

				selectArticlesQuery += " ORDER BY ART.ARTNAME ";
				PrepQuery artsQuery = new PrepQuery(selectArticlesQuery,
								paramCollection);
				// Данные о тмц
				DataTable artsTable = context.ExecSql(artsQuery);
				// The result has the same columns as the first branch, so callers read both the
				// same way.
				return PrepareDataSet(ResultCodesConstants.SuccessCode, artsTable);
			}
		}
	}
}
