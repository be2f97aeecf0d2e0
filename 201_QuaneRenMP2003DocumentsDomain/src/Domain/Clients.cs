/*
 * Wraps rows of the offer data set as read-only domain objects: discount card, client, client
 * group, bonus, discount, loyalty club and a client's club sums. Each static Find or FindByCode
 * creates an empty typed table, has a gateway fill it through the session's DataProvider, then
 * wraps the first row or returns null when the table is empty. A card loads its client on first
 * access, and a client loads its group the same way. A client group looks up its bonus and
 * discount anew on every call, either its defaults or those set for a sales area.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Дисконтная карта (запись DCARD), как карта сущностей; клиент карты догружается.
	/// </summary>
	[Serializable]
	public class DCard
	{
		/// <summary>
		/// All card data lives in this entity object; the properties below only read through it.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.DCard entity;
		/// <summary>
		/// The session is not serialized, so after deserialization it is null and the lazy Client
		/// getter stops querying.
		/// </summary>
		[NonSerialized]
		private Session session;
		/// <summary>
		/// Cached client; Client is serializable, so a client already loaded travels with the card.
		/// </summary>
		private Client client;

		internal DCard(OfferDataSet.DCARDRow row, Session session)
		{
			this.session = session;
			entity = new QuaneRen.MP2003.Entities.DCard(RowValue.Str(row, SyncConst.DCard.DCardID));
			entity.ClientID = RowValue.Int(row, SyncConst.DCard.ClntID, 0);
			entity.CardCode = RowValue.Str(row, SyncConst.DCard.DCardCode);
			entity.CardName = RowValue.Str(row, SyncConst.DCard.DCardName);
			// Any non-zero stored value counts as locked.
			entity.Locked = RowValue.Int(row, SyncConst.DCard.Locked, 0) != 0;
		}

		public QuaneRen.MP2003.Entities.DCard Entity
		{
			get { return entity; }
		}

		public string DCardID
		{
			get { return entity.CardID; }
		}

		public string DCardCode
		{
			get { return entity.CardCode; }
		}

		public string DCardName
		{
			get { return entity.CardName; }
		}

		/// <summary>Клиент карты; null, если он удалён.</summary>
		public Client Client
		{
			get
			{
				// A found client is kept, so the lookup runs once; a null result (no such active
				// client) is not cached and is queried again on the next access.
				if (client == null && session != null)
					client = Client.Find(entity.ClientID, session);
				return client;
			}
		}

		/// <summary>
		/// Действующая карта по коду (DCARDCODE); нет такой - null. Из нескольких карт с одним
		/// кодом берётся первая.
		/// </summary>
		public static DCard FindByCode(string dcardCode, Session session)
		{
			OfferDataSet.DCARDDataTable table = new OfferDataSet.DCARDDataTable();
			// A null code is searched as the empty string.
			new DCardGateway(session.DataProvider).LoadByDCardCode(dcardCode ?? "", table);
			// Only the first matching row is wrapped, so any duplicates by code are ignored.
			return table.Count == 0 ? null : new DCard(table[0], session);
		}

		public override string ToString()
		{
			return DCardCode;
		}
	}

	/// <summary>
	/// Клиент (запись CLNT); его группа догружается.
	/// </summary>
	[Serializable]
	public class Client
	{
		private readonly int clientID;
		private readonly int clientGrpID;
		private readonly string clientName;
		[NonSerialized]
		private Session session;
		/// <summary>
		/// Cached group, loaded by the ClientGrp getter from clientGrpID.
		/// </summary>
		private ClientGrp clientGrp;

		internal Client(OfferDataSet.CLNTRow row, Session session)
		{
			this.session = session;
			clientID = row.CLNTID;
			clientGrpID = RowValue.Int(row, SyncConst.Clnt.ClntGrpID, 0);
			clientName = RowValue.Str(row, SyncConst.Clnt.ClntName);
		}

		public int ClientID
		{
			get { return clientID; }
		}

		public string ClientName
		{
			get { return clientName; }
		}

		/// <summary>Группа клиента; null, если она удалена.</summary>
		public ClientGrp ClientGrp
		{
			get
			{
				// Same lazy pattern as DCard.Client: a found group is cached, and a null result is
				// looked up again on every access while the session is present.
				if (clientGrp == null && session != null)
					clientGrp = ClientGrp.Find(clientGrpID, session);
				return clientGrp;
			}
		}

		/// <summary>
		/// Обороты и бонусы клиента в клубе лояльности (CLNTSUM, в валюте клуба); нет записи - null.
		/// </summary>
		public ClientSum LoadClientSum(LoyaltyClub loyaltyClub)
		{
			// A null club returns null without touching the database.
			if (loyaltyClub == null)
				return null;
			OfferDataSet.CLNTSUMDataTable table = new OfferDataSet.CLNTSUMDataTable();
			// The lookup key is club, client and the club's own currency, so the same client can
			// have separate sums per club.
			new ClientSumGateway(session.DataProvider).Load(loyaltyClub.LoyaltyClubID, clientID, loyaltyClub.CurrencyID, table);
			return table.Count == 0 ? null : new ClientSum(table[0]);
		}

		/// <summary>Действующий клиент по номеру; нет такого - null.</summary>
		public static Client Find(int clientID, Session session)
		{
			OfferDataSet.CLNTDataTable table = new OfferDataSet.CLNTDataTable();
			new ClientGateway(session.DataProvider).Load(clientID, table);
			return table.Count == 0 ? null : new Client(table[0], session);
		}

		public override string ToString()
		{
			return clientName;
		}
	}

	/// <summary>
	/// Группа клиентов (запись CLNTGRP): её скидка и бонус по умолчанию, и свои для торговых
	/// точек (SAREACLNTGRP).
	/// </summary>
	[Serializable]
	public class ClientGrp
	{
		private readonly int clientGrpID;
		private readonly string clientGrpName;
		/// <summary>
		/// Only HasValue is checked by DefaultDisc and DefaultBonus, which decides whether a query
		/// runs at all.
		/// </summary>
		private readonly int? discID;
		private readonly int? bonusID;
		[NonSerialized]
		private Session session;

		internal ClientGrp(OfferDataSet.CLNTGRPRow row, Session session)
		{
			this.session = session;
			clientGrpID = row.CLNTGRPID;
			clientGrpName = RowValue.Str(row, SyncConst.ClntGrp.ClntGrpName);
			discID = RowValue.Int(row, SyncConst.ClntGrp.DiscID);
			bonusID = RowValue.Int(row, SyncConst.ClntGrp.BonusID);
		}

		public int ClientGrpID
		{
			get { return clientGrpID; }
		}

		public string ClientGrpName
		{
			get { return clientGrpName; }
		}

		/// <summary>Бонус группы по умолчанию; null, если не задан.</summary>
		public Bonus DefaultBonus
		{
			// Nothing is cached here: every read of DefaultBonus runs a new query and returns a
			// new Bonus object.
			get { return bonusID.HasValue ? Bonus.Find(bonusID.Value, session) : null; }
		}

		/// <summary>Скидка группы по умолчанию; null, если не задана.</summary>
		public Disc DefaultDisc
		{
			get { return discID.HasValue ? Disc.Find(discID.Value, session) : null; }
		}

		/// <summary>Бонус группы в торговой точке; не задан - null.</summary>
		public Bonus FindBonus(SArea sarea)
		{
			// Only the group's own per-area entry is read; a missing entry gives null, not
			// DefaultBonus, so any fallback is left to the caller.
			int? id = new ClientGrpGateway(session.DataProvider).LoadBonusIDBySArea(clientGrpID, sarea.SAreaID);
			return id.HasValue ? Bonus.Find(id.Value, session) : null;
		}

		/// <summary>Скидка группы в торговой точке; не задана - null.</summary>
		public Disc FindDisc(SArea sarea)
		{
			// Same rule as FindBonus: a missing per-area entry gives null rather than DefaultDisc.
			int? id = new ClientGrpGateway(session.DataProvider).LoadDiscIDBySArea(clientGrpID, sarea.SAreaID);
			return id.HasValue ? Disc.Find(id.Value, session) : null;
		}

		public static ClientGrp Find(int clientGrpID, Session session)
		{
			OfferDataSet.CLNTGRPDataTable table = new OfferDataSet.CLNTGRPDataTable();
			new ClientGrpGateway(session.DataProvider).Load(clientGrpID, table);
			return table.Count == 0 ? null : new ClientGrp(table[0], session);
		}

		public override string ToString()
		{
			return clientGrpName;
		}
	}

	/// <summary>
	/// Бонус (запись BONUS), как бонус сущностей.
	/// </summary>
	[Serializable]
	public class Bonus
	{
		/// <summary>
		/// The bonus keeps no session, so it is a plain snapshot of the row once built.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.Bonus entity;

		internal Bonus(OfferDataSet.BONUSRow row)
		{
			entity = new QuaneRen.MP2003.Entities.Bonus(row.BONUSID);
			entity.BonusName = RowValue.Str(row, SyncConst.Bonus.BonusName);
			entity.BonusVal = RowValue.Str(row, SyncConst.Bonus.BonusVal);
		}

		public QuaneRen.MP2003.Entities.Bonus Entity
		{
			get { return entity; }
		}

		public int BonusID
		{
			get { return entity.BonusID; }
		}

		public string BonusName
		{
			get { return entity.BonusName; }
		}

		public static Bonus Find(int bonusID, Session session)
		{
			OfferDataSet.BONUSDataTable table = new OfferDataSet.BONUSDataTable();
			new BonusGateway(session.DataProvider).Load(bonusID, table);
			return table.Count == 0 ? null : new Bonus(table[0]);
		}

		public override string ToString()
		{
			return BonusName;
		}
	}

	/// <summary>
	/// Скидка (запись DISC), как скидка сущностей.
	/// </summary>
	[Serializable]
	public class Disc
	{
		/// <summary>
		/// Like Bonus, the discount holds only its entity and makes no further queries.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.Disc entity;

		internal Disc(OfferDataSet.DISCRow row)
		{
			entity = new QuaneRen.MP2003.Entities.Disc(row.DISCID);
			entity.DiscName = RowValue.Str(row, SyncConst.Disc.DiscName);
			entity.DiscVal = RowValue.Str(row, SyncConst.Disc.DiscVal);
		}

		public QuaneRen.MP2003.Entities.Disc Entity
		{
			get { return entity; }
		}

		public int DiscID
		{
			get { return entity.DiscID; }
		}

		public string DiscName
		{
			get { return entity.DiscName; }
		}

		public static Disc Find(int discID, Session session)
		{
			OfferDataSet.DISCDataTable table = new OfferDataSet.DISCDataTable();
			new DiscGateway(session.DataProvider).Load(discID, table);
			return table.Count == 0 ? null : new Disc(table[0]);
		}

		public override string ToString()
		{
			return DiscName;
		}
	}

	/// <summary>
	/// Клуб лояльности (запись LOYALTYCLUB), как клуб сущностей: суммы клиентов в нём ведутся в
	/// валюте клуба.
	/// </summary>
	[Serializable]
	public class LoyaltyClub
	{
		/// <summary>
		/// The entity is created empty when the field is initialised, and the constructor then
		/// fills it from the row.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.LoyaltyClub entity = new QuaneRen.MP2003.Entities.LoyaltyClub();

		internal LoyaltyClub(OfferDataSet.LOYALTYCLUBRow row)
		{
			entity.LoyaltyClubID = row.LOYALTYCLUBID;
			entity.LoyaltyClubName = RowValue.Str(row, SyncConst.LoyaltyClub.LoyaltyClubName);
			// Client.LoadClientSum passes this currency as part of its lookup key.
			entity.CurrencyID = RowValue.Int(row, SyncConst.LoyaltyClub.CurrencyID, 0);
			// Any non-zero stored value means a PIN is asked.
			entity.AskPINCode = RowValue.Int(row, SyncConst.LoyaltyClub.AskPINCode, 0) != 0;
		}

		public QuaneRen.MP2003.Entities.LoyaltyClub Entity
		{
			get { return entity; }
		}

		public int LoyaltyClubID
		{
			get { return entity.LoyaltyClubID; }
		}

		public string LoyaltyClubName
		{
			get { return entity.LoyaltyClubName; }
		}

		public int CurrencyID
		{
			get { return entity.CurrencyID; }
		}

		public static LoyaltyClub Find(int loyaltyClubID, Session session)
		{
			OfferDataSet.LOYALTYCLUBDataTable table = new OfferDataSet.LOYALTYCLUBDataTable();
			new LoyaltyClubGateway(session.DataProvider).Load(loyaltyClubID, table);
			return table.Count == 0 ? null : new LoyaltyClub(table[0]);
		}

		public override string ToString()
		{
			return LoyaltyClubName;
		}
	}

	/// <summary>
	/// Обороты и бонусы клиента в клубе лояльности (запись CLNTSUM, суммы в копейках).
	/// </summary>
	[Serializable]
	public class ClientSum
	{
		private readonly Money sum;
		private readonly Money bonusSum;

		internal ClientSum(OfferDataSet.CLNTSUMRow row)
		{
			// The stored integer is widened to long before building Money, so a stored value of
			// 12345 becomes Money(12345L).
			sum = new Money((long)RowValue.Int(row, SyncConst.ClntSum.Sum, 0));
			bonusSum = new Money((long)RowValue.Int(row, SyncConst.ClntSum.ClntBonus, 0));
		}

		/// <summary>Оборот клиента.</summary>
		public Money Sum
		{
			get { return sum; }
		}

		/// <summary>Накопленные бонусы клиента.</summary>
		public Money BonusSum
		{
			get { return bonusSum; }
		}
	}
}
