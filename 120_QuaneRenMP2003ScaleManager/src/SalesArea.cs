namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Торговая зона в списках выбора: код и название (показывается название).
	/// </summary>
	public class SalesArea
	{
		private int sareaID;
		private string name;

		public SalesArea(int sareaID, string name)
		{
			this.sareaID = sareaID;
			this.name = name;
		}

		public int SAreaID
		{
			get { return sareaID; }
		}

		public string Name
		{
			get { return name; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
