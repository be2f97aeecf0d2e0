using System;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Товар (запись таблицы ART). Упаковки догружаются через IArticleLoader
	/// при первом обращении.
	/// </summary>
	[Serializable]
	public class Article : DbEntity
	{
		[NonSerialized]
		private IArticleLoader articleLoader;
		private Pack[] packs;

		private int groupId;
		private int? offerId;
		private int taxGroupId;
		private string name;
		private string shortName;
		private int code;

		public Article(IArticleLoader articleLoader, int artId, int groupId, int? offerId, int taxGroupId,
			string name, string shortName, int code, bool delFlag, int updateNum)
			: base(artId, delFlag, updateNum)
		{
			this.articleLoader = articleLoader;
			this.groupId = groupId;
			this.offerId = offerId;
			this.taxGroupId = taxGroupId;
			this.name = name;
			this.shortName = shortName;
			this.code = code;
		}

		public int GroupId
		{
			get { return groupId; }
		}

		public int? OfferId
		{
			get { return offerId; }
		}

		public int TaxGroupId
		{
			get { return taxGroupId; }
		}

		public string Name
		{
			get { return name; }
		}

		public string ShortName
		{
			get { return shortName; }
		}

		public int Code
		{
			get { return code; }
		}

		/// <summary>
		/// Проверяет, что товар заполнен для продажи: есть название и упаковка; иначе MPEntityException.
		/// </summary>
		public void CheckFillData()
		{
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(shortName))
			{
				throw new MPEntityException(string.Format("Товар {0}: не задано название.", code));
			}
			if (Packs.Length == 0)
			{
				throw new MPEntityException(string.Format("Товар {0}: нет упаковки.", code));
			}
		}

		/// <summary>
		/// Основная упаковка товара (первая, если основная не отмечена); без упаковок - null.
		/// </summary>
		public Pack CurrentPack
		{
			get
			{
				foreach (Pack pack in Packs)
				{
					if (pack.IsDefault)
					{
						return pack;
					}
				}
				return Packs.Length > 0 ? Packs[0] : null;
			}
		}

		/// <summary>
		/// Упаковки товара; без загрузчика - пустой список.
		/// </summary>
		public Pack[] Packs
		{
			get
			{
				if (packs == null)
				{
					packs = articleLoader != null ? articleLoader.GetPacks(this) : new Pack[0];
				}
				return packs;
			}
		}
	}
}
