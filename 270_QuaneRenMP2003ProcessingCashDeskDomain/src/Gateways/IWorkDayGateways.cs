using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Рабочие дни кассы (WORKDAY, WORKDAYEND).
	/// </summary>
	public interface IWorkDayGateway
	{
		/// <summary>
		/// Последний день кассы, для которой построен шлюз; null, если дней нет.
		/// </summary>
		WorkDay LoadLast();

		/// <summary>
		/// Последний день кассы systemID торговой области sareaID; null, если дней нет.
		/// </summary>
		WorkDay LoadLast(int sareaID, int systemID);

		WorkDay CreateNew(int sareaID, int systemID, int workDayID);

		void Save(WorkDay workDay);
	}

	public interface IWorkDayEndGateway
	{
		void Save(WorkDayEnd workDayEnd);
	}

	/// <summary>
	/// Смены (SESS, SESSEND).
	/// </summary>
	public interface ISessGateway
	{
		/// <summary>
		/// Последняя смена дня workDay; null, если смен нет.
		/// </summary>
		Sess LoadLast(WorkDay workDay);

		/// <summary>
		/// Новая смена дня workDay с зарезервированным номером; сохраняется методом Save.
		/// </summary>
		Sess CreateNew(WorkDay workDay);

		void Save(Sess sess);
	}

	public interface ISessEndGateway
	{
		void Save(SessEnd sessEnd);
	}

	/// <summary>
	/// Z-отчёты (ZREP).
	/// </summary>
	public interface IZRepGateway
	{
		ZRep GreateNew(WorkDay workDay);

		void Save(ZRep zRep);
	}

	/// <summary>
	/// Счётчики номеров кассы (CASHREQ).
	/// </summary>
	public interface ICashReqGateway
	{
		/// <summary>
		/// Резервирует count номеров счётчика key кассы systemID области sareaID; возвращает первый из них.
		/// </summary>
		int ReserveLocalKeys(int sareaID, int systemID, CashReqKey key, int count);
	}

	/// <summary>
	/// Системные артикулы чека (RPARTDIR).
	/// </summary>
	public interface IRPArtDirGateway
	{
		RPArtDirInfo Load(string artKey);

		void Save(RPArtDirInfo artDirInfo);

		/// <summary>
		/// Наибольший номер артикула; 0, если их нет.
		/// </summary>
		int MaxArtNum { get; }
	}
}
