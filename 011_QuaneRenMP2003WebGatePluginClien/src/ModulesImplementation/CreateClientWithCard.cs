/*
 * Registers a new client together with a card login and password. ExecuteModule first checks that
 * the login is free and that the group exists, then stores a client-form request. The profile
 * controller's LocalClientUpdate flag decides whether the request goes through the local or the
 * back request gateway. Both save paths create the request for the given SAreaId and the system
 * id, set its type and fill it through the shared SetRequest, so an item added there reaches both
 * paths. Every outcome comes back as a result code wrapped by PrepareDataSet.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System;
	using System.Collections.Generic;
	using System.Data;
	using Globals;
	using QuaneRen.Globals;
	using CommonUnits.DataAccess;
	using CommonUnits.Permissions;
	using DbAccess;
	using Entities;
	using ClientFormsPluginConstants;
	using WebPartCore.EntityUnits;
	using ApplicationLayer;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля создания профиля клиента с картой.
	/// </summary>
	internal sealed class CreateClientWithCard : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="CreateClientWithCard"/>.
		/// </summary>
		public CreateClientWithCard()
			: base(CreateClientWithCardConstants.ModuleName, false)
		{ }

		#endregion

		#region Methods

		/// <summary>
		/// Возвращает набор параметров, используемых при передаче запроса через GET.
		/// </summary>
		/// <returns>Набор параметров, которые используются при передаче запроса через GET.</returns>
		public override ParameterSet GetParameterSet()
		{
			// The third constructor argument is true for ClientGroup, ClientName, SAreaId, Login
			// and Password, and false for Birthday, BlockingFlag, EMail and Phone. The false ones
			// are exactly those SetRequest reads only after an IsExist check, so changing a flag
			// here needs the matching change there.
			var list = new List<RequestParameter>
			{
				new IntegerParameter(CreateClientWithCardConstants.ClientGroup, RequestSet.All, true, true),
				new RequestParameter(CreateClientWithCardConstants.ClientName, RequestSet.All, true, true),
				new DateTimeParameter(CreateClientWithCardConstants.Birthday, RequestSet.All, false, true),
				new BooleanParameter(CreateClientWithCardConstants.BlockingFlag, RequestSet.All, false, true),
				new IntegerParameter(CreateClientWithCardConstants.SAreaId, RequestSet.All, true, true),
				new RequestParameter(CreateClientWithCardConstants.EMail, RequestSet.All, false, true),
				new RequestParameter(CreateClientWithCardConstants.Phone, RequestSet.All, false, true),
				new RequestParameter(CreateClientWithCardConstants.Login, RequestSet.All, true, true),
				new RequestParameter(CreateClientWithCardConstants.Password, RequestSet.All, true, true)
			};

			return new ParameterSet(list);
		}

		/// <summary>
		/// Предоставляет функциональность для создания запроса. Будет вызван после того,
		/// как был создан экземпляр класса, разобраны параметры запроса и получен контекст в пуле контекстов.
		/// </summary>
		/// <param name="parameterSet">Набор параметров модуля.</param>
		/// <param name="dbContextManager">Менеджер контекстов.</param>
		/// <returns>Результат запроса, оформленный в виде представления <see cref="DataSet"/>.</returns>
		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			//Проверям не занят ли логин в базе точки.
			if (CardCodeHelper.CheckCardCodeExistance(parameterSet[CreateClientWithCardConstants.Login].Value, dbContextManager))
			{
				// The login is looked up as a card code, and this check runs first, so a request
				// that fails both checks gets the login-in-use code; nothing is written in that
				// case.
				return PrepareDataSet(CreateClientWithCardConstants.LoginInUseResultCode);
			}

			//Проверям существует ли в БД точки группа с идентификатором GroupID
			if (!CardCodeHelper.CheckGroupExistance(parameterSet[CreateClientWithCardConstants.ClientGroup].AsInteger.IntValue, dbContextManager))
			{
				// On a missing group the module returns before any gateway is created, so no
				// request is stored.
				return PrepareDataSet(CreateClientWithCardConstants.GroupNotFound);
			}

			// This global flag is read on every call: true stores a local request with
			// TargetSystem set to the local processing center, and false stores a back request
			// whose target system is not set in this class.
			if (ServicesLauncher.Instance.ProfileController.LocalClientUpdate)
			{
				return LocalSave(parameterSet, dbContextManager);
			}

			return BackSave(parameterSet, dbContextManager);
		}

		/// <summary>
		/// Передает запрос в ТО
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="dbContextManager"></param>
		/// <returns></returns>
		public DataSet BackSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			// A failure in CreateNew or Save propagates as an exception rather than as a result
			// code; the success code is returned only after Save returns.
			var requestGateway = new BackRequestGateway(dbContextManager, new AllowAllPermissionChecker());
			int sAreaId = parameterSet[CreateClientWithCardConstants.SAreaId].AsInteger.IntValue;
			// The target area comes from the mandatory SAreaId parameter and the source from the
			// running system's id.
			BackRequest request = requestGateway.CreateNew(sAreaId, ServicesLauncher.Instance.SystemId);

			// Запрос создания на ТО
			request.RequestType = (int)RequestTypes.ClientForm;

			// Добавляем параметры запроса
			SetRequest(request, parameterSet);

			// Сохраняем запрос.
			requestGateway.Save(request);

			return PrepareDataSet(GlobalConstants.SuccessCode);
		}

		/// <summary>
		/// Передача запроса в ЦО
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="dbContextManager"></param>
		/// <returns></returns>
		public DataSet LocalSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			var requestGateway = new LocalRequestGateway(dbContextManager, new AllowAllPermissionChecker());

			//Создаем запрос.
			int sAreaId = parameterSet[CreateClientWithCardConstants.SAreaId].AsInteger.IntValue;
			LocalRequest request = requestGateway.CreateNew(sAreaId, ServicesLauncher.Instance.SystemId);

			// Запрос создания на ТО
			request.RequestType = (int)RequestTypes.ClientForm;
			request.TargetSystem = (int)SystemTags.LocalProcessingCenter;

			//Добавляем параметры запроса.
			SetRequest(request, parameterSet);

			//Сохраняем запрос.
			requestGateway.Save(request);

			return PrepareDataSet(GlobalConstants.SuccessCode);
		}

		/// <summary>
		/// Установка парамеров в запрос
		/// </summary>
		/// <param name="request">запрос</param>
		/// <param name="parameterSet">набор параметров</param>
		private void SetRequest(RequestBase request,
			ParameterSet parameterSet)
		{
			// Items are appended in a fixed order: group, name, then the optional birthday,
			// blocking flag, e-mail and phone, then card code, password and two card fields fixed
			// at 0. Mandatory parameters are read without IsExist, which relies on parsing having
			// rejected any request that lacks them.
			int clientGroup = parameterSet[CreateClientWithCardConstants.ClientGroup].AsInteger.IntValue;
			//Идентификатор группы клиентов
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.GroupId, clientGroup));

			string userName = parameterSet[CreateClientWithCardConstants.ClientName].Value;
			//Имя клиента
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.ClientName, userName));

			//Дата рождения
			if (parameterSet[CreateClientWithCardConstants.Birthday].IsExist)
			{
				DateTime birthday = parameterSet[CreateClientWithCardConstants.Birthday].AsDateTime.DateTimeValue;
				// The birthday is stored as the string produced by DateTimeHelper.ToLogDate rather
				// than as a DateTime.
				request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.Birthday,
					DateTimeHelper.ToLogDate(birthday)));
			}

			//Признак блокировки идентификатора
			if (parameterSet[CreateClientWithCardConstants.BlockingFlag].IsExist)
			{
				bool blockingFlag = parameterSet[CreateClientWithCardConstants.BlockingFlag].AsBoolean.BooleanValue;
				// The flag goes through DataMapperHelper.BoolToDbData before it is stored; when
				// the parameter is absent, no item is added at all rather than a false one.
				request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.BlockingFlag,
					DataMapperHelper.BoolToDbData(blockingFlag)));
			}

			//E-mail
			if (parameterSet[CreateClientWithCardConstants.EMail].IsExist)
			{
				request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.EMail,
					parameterSet[CreateClientWithCardConstants.EMail].Value));
			}

			//Телефон
			if (parameterSet[CreateClientWithCardConstants.Phone].IsExist)
			{
				// E-mail and phone are passed on as raw strings, with no format check in this
				// module.
				request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.Phone,
					parameterSet[CreateClientWithCardConstants.Phone].Value));
			}

			//Логин карты
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.CardCode,
				parameterSet[CreateClientWithCardConstants.Login].Value));

			//Пароль карты
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.Password,
				parameterSet[CreateClientWithCardConstants.Password].Value));

			//Тип карты
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.DCardKinds, 0));

			//Признак блокировки карты
			request.AddRequestItem(new RequestItem((int)ClientFormsRequestItemTags.DCardBlocked, 0));
		}

		#endregion
	}
}
