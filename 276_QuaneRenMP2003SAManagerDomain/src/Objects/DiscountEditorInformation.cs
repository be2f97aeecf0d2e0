using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>Товар (ART) в условиях скидки: ключ, код и наименование.</summary>
	[Serializable]
	public class ArticleInformation
	{
		public ArticleInformation(int id, int code, string name)
		{
			Id = id;
			Code = code;
			Name = name;
		}

		public int Id { get; set; }
		public int Code { get; set; }
		public string Name { get; set; }

		/// <summary>Код товара (ART.ARTID), как его называет окно профиля кассы.</summary>
		public int ArtId { get { return Id; } }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>Группа товаров (ARTGRP) в условиях скидки.</summary>
	[Serializable]
	public class ArticleGroupInformation
	{
		public ArticleGroupInformation(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; set; }
		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>Группа клиентов (CLNTGRP) в условиях скидки; равны группы с одним ключом.</summary>
	[Serializable]
	public class ClientGroupInformation
	{
		public ClientGroupInformation(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; set; }
		public string Name { get; set; }

		public override bool Equals(object obj)
		{
			ClientGroupInformation other = obj as ClientGroupInformation;
			return other != null && other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>Скидка клиента (DISC) или товара (DISCOFFER) в условиях скидки: ключ и наименование.</summary>
	[Serializable]
	public class DiscViewInfo
	{
		public DiscViewInfo(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; set; }
		public string Name { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
