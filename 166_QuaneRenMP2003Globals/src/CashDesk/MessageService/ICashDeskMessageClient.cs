using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Globals.CashDesk.MessageService
{
	/// <summary>
	/// Клиент сервиса сообщений кассы: по событиям кассы выдаёт сообщения
	/// для подсистем вывода (нижняя строка, окно оплаты, печать чека ...).
	/// </summary>
	public interface ICashDeskMessageClient
	{
		/// <summary>Идентификатор клиента (под ним хранятся его параметры).</summary>
		Guid ClientId { get; }

		/// <summary>Имя клиента для пользователя.</summary>
		string ClientName { get; }

		/// <summary>Подсистемы вывода, которые клиент поддерживает: имя - описание.</summary>
		Dictionary<string, string> InputSubsystemsInfo { get; }

		/// <summary>Откуда клиент берёт свои параметры.</summary>
		ICashDeskMessageClientParamLoader ParametersLoader { get; set; }
	}
}
