/*
 * Backs the hall list window and the hall edit window. HallFormDomain loads the halls of one or
 * all sales areas into a DataTable and registers soft deletes with AddChange. UpdateHallFormDomain
 * holds one HallInfo and an in-memory list of places. Place edits change only that list. Add,
 * Modify and Restore of the hall register one change, which checks the name and the place count,
 * writes the hall, flags all of the hall's places deleted and then updates or inserts each listed
 * place. HallListDomain supplies the sales area and print scheme lists to choose from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Зал (HALL): запись окна изменения зала.</summary>
	[Serializable]
	public class HallInfo
	{
		public int HallId { get; set; }
		public int SareaId { get; set; }
		public string HallName { get; set; }
		public byte[] HallPicture { get; set; }
		public byte[] HallMiniPicture { get; set; }
		public int? HallSortKey { get; set; }
		public string HallFastKey { get; set; }
		public int? PrnSchemeId { get; set; }
	}

	/// <summary>Вид столика на плане зала.</summary>
	public enum PlaceViewType
	{
		/// <summary>
		/// The value is stored as an int in PLACEVIEWTYPE; a stored number other than 0 or 1 is
		/// still cast and gives an unnamed enum value.
		/// </summary>
		Square = 0,
		Round = 1
	}

	/// <summary>Столик (место) зала (PLACE): номер в зале, имя, положение и размер на плане.</summary>
	[Serializable]
	public class PlaceInfo
	{
		public int HallId { get; set; }
		public int PlaceId { get; set; }
		public string PlaceName { get; set; }
		public int PlaceX { get; set; }
		public int PlaceY { get; set; }
		public int PlaceSizeX { get; set; }
		public int PlaceSizeY { get; set; }
		public int PlaceFontSize { get; set; }
		public PlaceViewType PlaceViewType { get; set; }
		public byte[] PlacePicture { get; set; }
		public int? PrnSchemeId { get; set; }

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the PlacePicture array. Replacing the
		/// array on one copy does not affect the other, but changing its bytes does.
		/// </summary>
		public PlaceInfo Clone()
		{
			return (PlaceInfo)MemberwiseClone();
		}
	}

	#region Interfaces of the hall list window

	public interface IHallFormShowHallDomain
	{
		DataTable Source { get; }
		string HallIdColumnName { get; }
		string HallNameColumnName { get; }
		void LoadNotDeletedData(int? sareaId);
		void LoadDeletedData(int? sareaId);
		bool UpdateSource(int? sareaId);
	}

	public interface IHallFormUpdateHallDomain
	{
		void Delete(int hallId);
	}

	public interface IHallFormHallDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IHallFormShowHallDomain IShowDomain { get; }
		IHallFormUpdateHallDomain IUpdateDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface IHallFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IHallFormHallDomain IHallDomain { get; }
		IUpdateHallFormDomain IUpdateHallFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the hall edit window

	public interface IUpdateHallFormShowHallDomain
	{
		HallInfo Source { get; }
		void LoadRecordIntoDataSet(int hallId);
	}

	public interface IUpdateHallFormUpdateHallDomain
	{
		int GetLatestHallId();
		void Add(HallInfo info);
		void Modify(HallInfo info);
		void Restore(HallInfo info);
	}

	public interface IUpdateHallFormHallDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateHallFormShowHallDomain IShowDomain { get; }
		IUpdateHallFormUpdateHallDomain IUpdateDomain { get; }
	}

	public interface IUpdateHallFormShowSareaDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateHallFormSareaDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateHallFormShowSareaDomain IShowDomain { get; }
	}

	public interface IUpdateHallFormShowPrnSchemeDomain
	{
		DataTable Source { get; }
		string PrnSchemeIdColumnName { get; }
		string PrnSchemeNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateHallFormPrnSchemeDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateHallFormShowPrnSchemeDomain IShowDomain { get; }
	}

	/// <summary>Столики зала в окне: список до Save окна зала.</summary>
	public interface IUpdateHallFormShowPlaceDomain
	{
		BindingList<PlaceInfo> Source { get; }
		void LoadRecordsIntoDataSet(int hallId, UserActionType userAction);
	}

	public interface IUpdateHallFormUpdatePlaceDomain
	{
		void Add(List<PlaceInfo> places);
		void Modify(PlaceInfo place);
		void Delete(PlaceInfo place);
	}

	public interface IUpdateHallFormPlaceDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateHallFormShowPlaceDomain IShowDomain { get; }
		IUpdateHallFormUpdatePlaceDomain IUpdateDomain { get; }
	}

	/// <summary>Окно столика: схемы печати для выбора и проверка номера столика в зале.</summary>
	public interface IUpdatePlaceFormDomain
	{
		DataTable PrnSchemeSource { get; }
		string PrnSchemeIdColumnName { get; }
		string PrnSchemeNameColumnName { get; }
		/// <summary>Номер занят другим столиком зала (не except).</summary>
		bool PlaceIdIsUsed(int placeId, PlaceInfo except);
		IArtSearchingFormDomain IArtSearchingDomain { get; }
	}

	public interface IUpdateHallFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateHallFormHallDomain IHallDomain { get; }
		IUpdateHallFormSareaDomain ISareaDomain { get; }
		IUpdateHallFormPlaceDomain IPlaceDomain { get; }
		IUpdateHallFormPrnSchemeDomain IPrnSchemeDomain { get; }
		IUpdatePlaceFormDomain IUpdatePlaceFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно залов: залы точки продаж (всех точек, если точка не выбрана), действующие или
	/// удалённые, удаление.
	/// </summary>
	internal class HallFormDomain : BaseDomain, IHallFormDomain, IHallFormHallDomain, IHallFormShowHallDomain,
		IHallFormUpdateHallDomain
	{
		/// <summary>
		/// Each load replaces source with a new table rather than refilling it, so bound views must
		/// read Source again after SourceUpdatingWasFinished.
		/// </summary>
		private DataTable source = new DataTable("HALL");
		/// <summary>
		/// Remembers whether the deleted or the live list was loaded last, so UpdateSource reloads
		/// the same list.
		/// </summary>
		private bool deletedAreLoaded;

		public HallFormDomain()
			: base("HALL", "SAREA")
		{
		}

		public IHallFormHallDomain IHallDomain { get { return this; } }
		public IHallFormShowHallDomain IShowDomain { get { return this; } }
		public IHallFormUpdateHallDomain IUpdateDomain { get { return this; } }

		public IUpdateHallFormDomain IUpdateHallFormDomain
		{
			// Each access creates a new UpdateHallFormDomain, so every edit window starts with no
			// hall, no places and empty selection lists.
			get { return new UpdateHallFormDomain(); }
		}

		public IPermissions IPermissions
		{
			// Permissions are read from CurrentSAUser again on every access.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.HallForm)); }
		}

		public DataTable Source { get { return source; } }
		public string HallIdColumnName { get { return "HALLID"; } }
		public string HallNameColumnName { get { return "HALLNAME"; } }

		public void LoadNotDeletedData(int? sareaId)
		{
			Load(false, sareaId);
		}

		public void LoadDeletedData(int? sareaId)
		{
			Load(true, sareaId);
		}

		public bool UpdateSource(int? sareaId)
		{
			// Reloads with the last deleted flag and the given area, and always returns true.
			Load(deletedAreLoaded, sareaId);
			return true;
		}

		private void Load(bool deleted, int? sareaId)
		{
			Inform("Загрузка данных...");
			// Halls are ordered by sort key, then name, then id. Without an area, the halls of all
			// areas are listed.
			DataTable table = sareaId.HasValue
				? SADataBase.Select(
					"SELECT HALLID, HALLNAME FROM HALL WHERE DELFLAG = :DELFLAG AND SAREAID = :SAREAID ORDER BY HALLSORTKEY, HALLNAME, HALLID",
					SADataBase.P("HALL", "DELFLAG", deleted ? 1 : 0), SADataBase.P("HALL", "SAREAID", sareaId.Value))
				: SADataBase.Select(
					"SELECT HALLID, HALLNAME FROM HALL WHERE DELFLAG = :DELFLAG ORDER BY HALLSORTKEY, HALLNAME, HALLID",
					SADataBase.P("HALL", "DELFLAG", deleted ? 1 : 0));
			table.TableName = "HALL";
			// The events are raised only after the select, so a select that throws raises neither
			// event and the old source stays in place.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public void Delete(int hallId)
		{
			// The permission is checked at once; the DELFLAG update itself runs as a change
			// registered for HALL.
			CurrentSAUser.Instance.Demand(PermissionObject.HallForm, Permission.Delete);
			AddChange("HALL", delegate
			{
				SADataBase.Execute("UPDATE HALL SET DELFLAG = 1 WHERE HALLID = :HALLID", SADataBase.P("HALL", "HALLID", hallId));
			});
		}
	}

	/// <summary>
	/// Окно изменения зала: запись зала, точки продаж и схемы печати для выбора, столики зала;
	/// Save пишет зал и его столики одной транзакцией.
	/// </summary>
	internal class UpdateHallFormDomain : BaseDomain, IUpdateHallFormDomain, IUpdateHallFormHallDomain,
		IUpdateHallFormShowHallDomain, IUpdateHallFormUpdateHallDomain, IUpdateHallFormPlaceDomain,
		IUpdateHallFormShowPlaceDomain, IUpdateHallFormUpdatePlaceDomain, IUpdatePlaceFormDomain
	{
		private const string Table = "HALL";
		/// <summary>
		/// Null until LoadRecordIntoDataSet has run.
		/// </summary>
		private HallInfo source;
		/// <summary>
		/// Working copy of the hall's places. Edits to it reach the database only through the
		/// change that SaveHall registers.
		/// </summary>
		private readonly BindingList<PlaceInfo> places = new BindingList<PlaceInfo>();
		/// <summary>
		/// Sales areas and print schemes are served by the same list class, given their table and
		/// column names.
		/// </summary>
		private readonly HallListDomain sareas = new HallListDomain("SAREA", "SAREAID", "SAREANAME");
		private readonly HallListDomain prnSchemes = new HallListDomain("PRNSCHEME", "PRNSCHEMEID", "PRNSCHEMENAME");

		public UpdateHallFormDomain()
			: base()
		{
		}

		public IUpdateHallFormHallDomain IHallDomain { get { return this; } }
		public IUpdateHallFormSareaDomain ISareaDomain { get { return sareas; } }
		public IUpdateHallFormPlaceDomain IPlaceDomain { get { return this; } }
		public IUpdateHallFormPrnSchemeDomain IPrnSchemeDomain { get { return prnSchemes; } }
		public IUpdatePlaceFormDomain IUpdatePlaceFormDomain { get { return this; } }

		IUpdateHallFormShowHallDomain IUpdateHallFormHallDomain.IShowDomain { get { return this; } }
		IUpdateHallFormUpdateHallDomain IUpdateHallFormHallDomain.IUpdateDomain { get { return this; } }
		IUpdateHallFormShowPlaceDomain IUpdateHallFormPlaceDomain.IShowDomain { get { return this; } }
		IUpdateHallFormUpdatePlaceDomain IUpdateHallFormPlaceDomain.IUpdateDomain { get { return this; } }

		HallInfo IUpdateHallFormShowHallDomain.Source { get { return source; } }
		BindingList<PlaceInfo> IUpdateHallFormShowPlaceDomain.Source { get { return places; } }

		public void LoadRecordIntoDataSet(int hallId)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT * FROM HALL WHERE HALLID = :HALLID", SADataBase.P(Table, "HALLID", hallId));
			// A hall id with no row at all throws. A row with DELFLAG 1 is still loaded.
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Зал не найден: он удалён другим пользователем.");
			DataRow row = table.Rows[0];
			HallInfo info = new HallInfo();
			info.HallId = SADataBase.ToInt(row["HALLID"]);
			info.SareaId = SADataBase.ToInt(row["SAREAID"]);
			// If ToStr gives null, the name becomes an empty string; the picture casts give null
			// for any value that is not a byte array.
			info.HallName = SADataBase.ToStr(row["HALLNAME"]) ?? "";
			info.HallPicture = row["HALLPICTURE"] as byte[];
			info.HallMiniPicture = row["HALLMINIPICTURE"] as byte[];
			info.HallSortKey = SADataBase.ToNullableInt(row["HALLSORTKEY"]);
			info.HallFastKey = SADataBase.ToStr(row["HALLFASTKEY"]);
			info.PrnSchemeId = SADataBase.ToNullableInt(row["PRNSCHEMEID"]);
			source = info;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Действующие столики зала (и при восстановлении зала).</summary>
		public void LoadRecordsIntoDataSet(int hallId, UserActionType userAction)
		{
			DataTable table = SADataBase.Select(
				"SELECT * FROM PLACE WHERE HALLID = :HALLID AND DELFLAG = 0 ORDER BY PLACEID", SADataBase.P("PLACE", "HALLID", hallId));
			// Change notifications are switched off while refilling, so bound controls get one
			// ResetBindings instead of one event per place.
			places.RaiseListChangedEvents = false;
			places.Clear();
			foreach (DataRow row in table.Rows)
			{
				PlaceInfo place = new PlaceInfo();
				place.HallId = hallId;
				place.PlaceId = SADataBase.ToInt(row["PLACEID"]);
				place.PlaceName = SADataBase.ToStr(row["PLACENAME"]) ?? "";
				place.PlaceX = SADataBase.ToInt(row["PLACEX"]);
				place.PlaceY = SADataBase.ToInt(row["PLACEY"]);
				place.PlaceSizeX = SADataBase.ToInt(row["PLACESIZEX"]);
				place.PlaceSizeY = SADataBase.ToInt(row["PLACESIZEY"]);
				place.PlaceFontSize = SADataBase.ToInt(row["PLACEFONTSIZE"]);
				// The stored int is cast straight to the enum, without a check.
				place.PlaceViewType = (PlaceViewType)SADataBase.ToInt(row["PLACEVIEWTYPE"]);
				place.PlacePicture = row["PLACEPICTURE"] as byte[];
				place.PrnSchemeId = SADataBase.ToNullableInt(row["PRNSCHEMEID"]);
				places.Add(place);
			}
			places.RaiseListChangedEvents = true;
			places.ResetBindings();
		}

		public int GetLatestHallId()
		{
			// Add inserts info.HallId exactly as given, so an id taken here must be put into the
			// HallInfo before Add is called.
			return SADataBase.NewId(Table, "HALLID");
		}

		public void Add(HallInfo info)
		{
			// The permission is checked now; the name and place checks and the insert run later,
			// inside the change that SaveHall registers.
			CurrentSAUser.Instance.Demand(PermissionObject.HallForm, Permission.Create);
			SaveHall(info, delegate
			{
				SADataBase.Execute(
					"INSERT INTO HALL (HALLID, SAREAID, HALLNAME, HALLPICTURE, HALLMINIPICTURE, HALLSORTKEY, HALLFASTKEY, PRNSCHEMEID, DELFLAG) " +
					"VALUES (:HALLID, :SAREAID, :HALLNAME, :HALLPICTURE, :HALLMINIPICTURE, :HALLSORTKEY, :HALLFASTKEY, :PRNSCHEMEID, 0)",
					Values(info));
			});
		}

		public void Modify(HallInfo info)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.HallForm, Permission.Modify);
			SaveHall(info, delegate { Update(info, false); });
		}

		public void Restore(HallInfo info)
		{
			// Restore demands the Delete permission and clears DELFLAG through Update(info, true).
			CurrentSAUser.Instance.Demand(PermissionObject.HallForm, Permission.Delete);
			SaveHall(info, delegate { Update(info, true); });
		}

		/// <summary>
		/// Зал и его столики: имя зала одно на точку продаж, у зала есть столики; прежние столики
		/// зала, которых нет в списке, помечаются удалёнными.
		/// </summary>
		private void SaveHall(HallInfo info, Action write)
		{
			// The list is copied now, so adding or removing places after this call does not change
			// what the change writes. The PlaceInfo objects themselves are shared, not copied.
			List<PlaceInfo> hallPlaces = new List<PlaceInfo>(places);
			AddChange(Table, delegate
			{
				// The name check ignores case and the hall itself, and counts only live halls of
				// the same area: "Main" and "MAIN" clash, "Main" in another area does not.
				int sameName = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM HALL WHERE DELFLAG = 0 AND SAREAID = :SAREAID AND UPPER(HALLNAME) = UPPER(:HALLNAME) AND HALLID <> :HALLID",
					SADataBase.P(Table, "SAREAID", info.SareaId), SADataBase.P(Table, "HALLNAME", info.HallName),
					SADataBase.P(Table, "HALLID", info.HallId)));
				if (sameName > 0)
					throw new ServerPolicyException("В точке продаж уже есть зал с таким именем.");
				// Both checks run inside the registered change, at Save time, so they throw then
				// rather than when Add or Modify is called.
				if (hallPlaces.Count == 0)
					throw new ServerPolicyException("В зале нет ни одного столика.");
				write();
				// All of the hall's places are flagged first, then each listed one is revived or
				// inserted, so any place missing from the list stays deleted. Example: stored
				// places 1, 2, 3 and list 1, 3, 4 give 1 and 3 updated and live, 4 inserted, and 2
				// deleted.
				SADataBase.Execute("UPDATE PLACE SET DELFLAG = 1 WHERE HALLID = :HALLID", SADataBase.P("PLACE", "HALLID", info.HallId));
				foreach (PlaceInfo place in hallPlaces)
				{
					QueryParam[] values =
					{
						SADataBase.P("PLACE", "HALLID", info.HallId),
						SADataBase.P("PLACE", "PLACEID", place.PlaceId),
						SADataBase.P("PLACE", "PLACENAME", place.PlaceName),
						SADataBase.P("PLACE", "PLACEX", place.PlaceX),
						SADataBase.P("PLACE", "PLACEY", place.PlaceY),
						SADataBase.P("PLACE", "PLACESIZEX", place.PlaceSizeX),
						SADataBase.P("PLACE", "PLACESIZEY", place.PlaceSizeY),
						SADataBase.P("PLACE", "PLACEFONTSIZE", place.PlaceFontSize),
						SADataBase.P("PLACE", "PLACEVIEWTYPE", (int)place.PlaceViewType),
						SADataBase.P("PLACE", "PLACEPICTURE", place.PlacePicture),
						SADataBase.P("PLACE", "PRNSCHEMEID", SADataBase.Db(place.PrnSchemeId))
					};
					// The row is found by (HALLID, PLACEID), and DELFLAG 0 revives a place flagged
					// just before. When zero rows change, the place is new and the same values are
					// inserted.
					int updated = SADataBase.Execute(
						"UPDATE PLACE SET PLACENAME = :PLACENAME, PLACEX = :PLACEX, PLACEY = :PLACEY, PLACESIZEX = :PLACESIZEX, " +
						"PLACESIZEY = :PLACESIZEY, PLACEFONTSIZE = :PLACEFONTSIZE, PLACEVIEWTYPE = :PLACEVIEWTYPE, " +
						"PLACEPICTURE = :PLACEPICTURE, PRNSCHEMEID = :PRNSCHEMEID, DELFLAG = 0 WHERE HALLID = :HALLID AND PLACEID = :PLACEID",
						values);
					if (updated == 0)
						SADataBase.Execute(
							"INSERT INTO PLACE (HALLID, PLACEID, PLACENAME, PLACEX, PLACEY, PLACESIZEX, PLACESIZEY, PLACEFONTSIZE, " +
							"PLACEVIEWTYPE, PLACEPICTURE, PRNSCHEMEID, DELFLAG) VALUES (:HALLID, :PLACEID, :PLACENAME, :PLACEX, :PLACEY, " +
							":PLACESIZEX, :PLACESIZEY, :PLACEFONTSIZE, :PLACEVIEWTYPE, :PLACEPICTURE, :PRNSCHEMEID, 0)",
							values);
				}
			});
		}

		private static void Update(HallInfo info, bool restore)
		{
			SADataBase.Execute(
				"UPDATE HALL SET SAREAID = :SAREAID, HALLNAME = :HALLNAME, HALLPICTURE = :HALLPICTURE, HALLMINIPICTURE = :HALLMINIPICTURE, " +
				"HALLSORTKEY = :HALLSORTKEY, HALLFASTKEY = :HALLFASTKEY, PRNSCHEMEID = :PRNSCHEMEID" + (restore ? ", DELFLAG = 0" : "") +
				" WHERE HALLID = :HALLID",
				Values(info));
		}

		/// <summary>
		/// One parameter set serves both the insert and the update of the hall.
		/// </summary>
		private static QueryParam[] Values(HallInfo info)
		{
			return new QueryParam[]
			{
				SADataBase.P(Table, "HALLID", info.HallId),
				SADataBase.P(Table, "SAREAID", info.SareaId),
				SADataBase.P(Table, "HALLNAME", info.HallName),
				SADataBase.P(Table, "HALLPICTURE", info.HallPicture),
				SADataBase.P(Table, "HALLMINIPICTURE", info.HallMiniPicture),
				SADataBase.P(Table, "HALLSORTKEY", SADataBase.Db(info.HallSortKey)),
				SADataBase.P(Table, "HALLFASTKEY", info.HallFastKey),
				SADataBase.P(Table, "PRNSCHEMEID", SADataBase.Db(info.PrnSchemeId))
			};
		}

		#region Places of the window

		public void Add(List<PlaceInfo> newPlaces)
		{
			// Appends without checking place numbers; PlaceIdIsUsed is the check offered for that.
			foreach (PlaceInfo place in newPlaces)
				places.Add(place);
		}

		/// <summary>Окно столика правит сам экземпляр из списка или возвращает замену с тем же номером.</summary>
		public void Modify(PlaceInfo place)
		{
			// Looks for the place by reference first, then by PlaceId, the last equal id winning.
			// If nothing matches, the place is appended. Example: a replacement object with
			// PlaceId 4 takes the slot of the listed place 4.
			int index = places.IndexOf(place);
			if (index < 0)
			{
				for (int i = 0; i < places.Count; i++)
					if (places[i].PlaceId == place.PlaceId)
						index = i;
			}
			if (index < 0)
				places.Add(place);
			else
				places[index] = place;
		}

		public void Delete(PlaceInfo place)
		{
			// PlaceInfo does not override Equals, so Remove matches the same instance and ignores
			// a copy with equal fields.
			places.Remove(place);
		}

		public DataTable PrnSchemeSource
		{
			get
			{
				// A table with no columns means the list has never been loaded, so the print
				// schemes are read once, on first access.
				if (prnSchemes.Source.Columns.Count == 0)
					prnSchemes.LoadNotDeletedData();
				return prnSchemes.Source;
			}
		}

		public string PrnSchemeIdColumnName { get { return "PRNSCHEMEID"; } }
		public string PrnSchemeNameColumnName { get { return "PRNSCHEMENAME"; } }

		public IArtSearchingFormDomain IArtSearchingDomain
		{
			// A new ArtSearchingFormDomain is created on every access.
			get { return new ArtSearchingFormDomain(); }
		}

		public bool PlaceIdIsUsed(int placeId, PlaceInfo except)
		{
			// The comparison is by reference, so the place being edited does not clash with its
			// own number. For example, with except set to the place numbered 3, number 3 counts as
			// free unless another place also has it.
			foreach (PlaceInfo place in places)
				if (place.PlaceId == placeId && !ReferenceEquals(place, except))
					return true;
			return false;
		}

		#endregion
	}

	/// <summary>Действующие записи справочника (код, имя) для выбора в окне зала.</summary>
	internal class HallListDomain : IUpdateHallFormSareaDomain, IUpdateHallFormShowSareaDomain,
		IUpdateHallFormPrnSchemeDomain, IUpdateHallFormShowPrnSchemeDomain
	{
		private readonly string table;
		private readonly string idColumn;
		private readonly string nameColumn;
		private DataTable source;

		public HallListDomain(string table, string idColumn, string nameColumn)
		{
			this.table = table;
			this.idColumn = idColumn;
			this.nameColumn = nameColumn;
			// Starts as an empty table with no columns, which PrnSchemeSource treats as not yet
			// loaded.
			source = new DataTable(table);
		}

		public event MethodInvoker SourceUpdatingWasFinished;
		public event InfoEventHandler NeedToUpdateDBOperationInformation;

		public DataTable Source { get { return source; } }
		public string SareaIdColumnName { get { return idColumn; } }
		public string SareaNameColumnName { get { return nameColumn; } }
		public string PrnSchemeIdColumnName { get { return idColumn; } }
		public string PrnSchemeNameColumnName { get { return nameColumn; } }

		IUpdateHallFormShowSareaDomain IUpdateHallFormSareaDomain.IShowDomain { get { return this; } }
		IUpdateHallFormShowPrnSchemeDomain IUpdateHallFormPrnSchemeDomain.IShowDomain { get { return this; } }

		public void LoadNotDeletedData()
		{
			// The handler is copied to a local before the null check, so a handler removed between
			// the check and the call cannot cause a null call.
			InfoEventHandler info = NeedToUpdateDBOperationInformation;
			if (info != null)
				info(this, new InfoEventArgs("Загрузка данных..."));
			// Имена таблицы и полей — постоянные этого класса, не ввод пользователя.
			DataTable result = SADataBase.Select(string.Format(
				"SELECT {1}, {2} FROM {0} WHERE DELFLAG = 0 ORDER BY {2}, {1}", table, idColumn, nameColumn));
			// The result is named after the source table, as the empty starting table was.
			result.TableName = table;
			source = result;
			MethodInvoker handler = SourceUpdatingWasFinished;
			if (handler != null)
				handler();
		}
	}
}
