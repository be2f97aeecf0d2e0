/*
 * Logs a cashier or waiter in by matching the supplied password against the key column of
 * non-deleted cashier rows, under one process-wide lock. On a match it unregisters the current
 * session and every session of that user. It then optionally loads the requested cash profile,
 * loads the cashier group's permissions, and registers and initializes a new session. Loading
 * failures and license refusals return an OperationFailed dataset, and an unknown password returns
 * IncorrectPassword. It overrides ExecuteModule itself rather than ProceedModuleExecution, so it
 * runs without an existing login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Осуществляет логин кассира или официанта
	/// </summary>
	internal class Login : MPCashDeskModuleExecutor
	{
		/// <summary>
		/// Static, so every Login instance shares it; concurrent logins run one at a time and the
		/// unregister and register steps of one login cannot interleave with another's.
		/// </summary>
		private static Object loginLocker = new Object();
		/// <summary>
		/// Конструктор
		/// </summary>
		public Login()
			: base(LoginConstants.MethodName, false)
		{
		}
		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		/// <returns></returns>
		public override ParameterSet GetParameterSet()
		{
			// Only the password is read below without an IsExist check; the sales area and profile
			// ids are checked for presence and handled when absent.
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] {
										new RequestParameter(LoginConstants.PasswordParameterName,
																				 RequestSet.All,
																				 true, true),
										new IntegerParameter(LoginConstants.SAreaIdParameter, RequestSet.All, false, true), 
										new IntegerParameter(LoginConstants.ProfileIdParameter, RequestSet.All, false, true)}));
		}
		/// <summary>
		/// Обрабатывает данные модуля
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbAccessContext context)
		{
			lock (loginLocker)
			{
				// The password is bound as a query parameter named after the key column rather
				// than written into the SQL text, and only rows whose delete flag is 0 can match.
				String selectCashiersQuery = String.Format(
										 "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}=0",
										 SyncConst.Cashier.TableName,
										 QueryParam.ParamsPref,
										 SyncConst.Cashier.CashierKey,
										 SyncConst.DelFlagField);
				String password = parameterSet[LoginConstants.PasswordParameterName].Value;
				QueryParamCollection paramCollection = new QueryParamCollection();
				paramCollection.Add(new QueryParam(
					SyncConst.Cashier.TableName,
					SyncConst.Cashier.CashierKey,
					SyncConst.Cashier.CashierKey,
					password));
				PrepQuery scashiersQuery = new PrepQuery(selectCashiersQuery,
						paramCollection
				  );
				// Данные о кассирах
				DataTable cashiersTable = context.ExecSql(scashiersQuery);
				// Several rows may match; only the first row's id, name and group are used, but
				// the whole table is returned on success.
				if (cashiersTable.Rows.Count > 0)
				{
					Int32 userId = Convert.ToInt32(cashiersTable.Rows[0][SyncConst.Cashier.CashierID]);
					String userName = cashiersTable.Rows[0][SyncConst.Cashier.CashierName].ToString();
					Int32 cashierGroupId = Convert.ToInt32(cashiersTable.Rows[0][SyncConst.Cashier.CashierGrpId]);
					// Если MS сессия уже зарегистрирована
					if (IsSessionRegistered)
					{
						// Разрегистрируем ее
						if (UserIdentifier == userId)
						{
							// Both branches unregister the current session, whether or not it
							// belongs to the user who is logging in.
							UnregisterSesison();
						}
						else
						// Пользователь не является владельцем данной сессии
						{
							UnregisterSesison();
						}
					}
					// Удаляем все сессии пользователя
					UregisterUserSession(userId);
					// Принудительно разлогинивались предыдущие сессии
					RequestParameter sareaParameter = parameterSet[LoginConstants.SAreaIdParameter];
					// Example: a request without SAreaId uses the sales area from the launcher
					// settings, while one carrying SAreaId=3 uses 3.
					Int32 sareaId = sareaParameter.IsExist ?
					 sareaParameter.AsInteger.IntValue : ServicesLauncher.Instance.Settings.SAreaId;
					RequestParameter profileParameter = parameterSet[LoginConstants.ProfileIdParameter];
					Int32 profileId = profileParameter.IsExist ?
					 profileParameter.AsInteger.IntValue : ServicesLauncher.Instance.Settings.CashProfileId;
					// Сначала загружаем права, затем регистрируем сессию.
					// Иначе регистратор понизит уровень курсора и не сможет загрузить права
					CashierGroup cashierGroup = null;
					UserSessionImplementation userSession;
					try
					{
						// LoadProfile runs only when the request carried ProfileId.
						if (profileParameter.IsExist)
						{
							// Загружаем профиль под которым кассир будет работать
							ServicesLauncher.Instance.CashProfileHelper.LoadProfile(profileId);
						}

						// Загрузка прав кассира
						cashierGroup = (new CashierGroupGateway(ContextManager, new AllowAllPermissionChecker())).
										 Load(cashierGroupId);
						// A null result from the gateway is turned into an exception so the catch
						// below reports it like any other loading failure.
						if (cashierGroup == null)
						{
							throw new InvalidOperationException(CultureStrings.UnableToLoadCashierPermissions);
						}
					}
					catch (Exception exc)
					{
						// By this point the user's earlier sessions are already unregistered, so a
						// failure here leaves that user with no session.
						return CreateOperationErrorDataSet(exc.Message);
					}
					// Регистрируем сессию
					try
					{
						// Any exception other than the two license exceptions leaves this method,
						// and the lock statement releases the lock on the way out.
						userSession = ((UserSessionImplementation)RegisterSession(userId));
					}
					catch (LicensesDenyException)
					{
						return CreateOperationErrorDataSet(CultureStrings.LicensesDeny);
					}
					catch (LicensesNotEnoughException)
					{
						return CreateOperationErrorDataSet(CultureStrings.LicensesNotEnought);
					}
					// Производим инициализацию
					userSession.Initialize(sareaId, userName, ServicesLauncher.Instance.CashProfileHelper, cashierGroup);
					// Success returns every column of the matched cashier rows, as selected by
					// SELECT *.
					return PrepareDataSet(ResultCodesConstants.SuccessCode, cashiersTable);
				}
				else
				{
					return PrepareDataSet(ResultCodesConstants.IncorrectPassword);
				}
			}
		}

		/// <summary>
		/// Writes the message to the error log and wraps it in an OperationException, so
		/// ErrorTableHelper can build the error table returned with the OperationFailed code.
		/// </summary>
		private DataSet CreateOperationErrorDataSet(string message)
		{
			Log.Write(message, Log.MessageType.Error, this);
			ErrorTableHelper helper = new ErrorTableHelper();
			return PrepareDataSet(ResultCodesConstants.OperationFailed,
				helper.PrepareErrorTable(new OperationException(message)));
		}
	}
}
