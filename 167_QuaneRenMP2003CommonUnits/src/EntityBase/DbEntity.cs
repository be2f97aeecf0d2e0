using System;

namespace QuaneRen.MP2003.CommonUnits.EntityBase
{
	/// <summary>
	/// Сущность, хранящаяся в базе: ключ записи, признак удаления и номер изменения
	/// (поля DELFLAG и UPDATENUM, общие для всех синхронизируемых таблиц).
	/// </summary>
	[Serializable]
	public abstract class DbEntity
	{
		private int dbId;
		private bool delFlag;
		private int updateNum;

		protected DbEntity(int dbId, bool delFlag, int updateNum)
		{
			this.dbId = dbId;
			this.delFlag = delFlag;
			this.updateNum = updateNum;
		}

		/// <summary>
		/// Первичный ключ записи.
		/// </summary>
		public int DbId
		{
			get { return dbId; }
		}

		/// <summary>
		/// Запись помечена как удаленная.
		/// </summary>
		public bool DelFlag
		{
			get { return delFlag; }
			set { delFlag = value; }
		}

		/// <summary>
		/// Номер изменения записи.
		/// </summary>
		public int UpdateNumber
		{
			get { return updateNum; }
			set { updateNum = value; }
		}
	}
}
