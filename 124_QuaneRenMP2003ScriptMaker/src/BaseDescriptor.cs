/*
 * Pairs a database type with its display text, with equality decided by type alone, and provides a
 * list box that keeps base versions or script order numbers sorted ascending by inserting each one
 * at its place.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DBManager.Updater;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ScriptMaker
{
	internal class BaseDescriptor
	{
		private DBType dbType;
		private string dbDescr = "";

		public BaseDescriptor(DBType dbType, string dbDescr)
		{
			this.dbType = dbType;
			this.dbDescr = dbDescr;
		}

		public override string ToString(){return dbDescr;}

		public DBType BaseType {get{return dbType;}}

		public string Description {get{return dbDescr;}}

		/// <summary>
		/// Description is ignored, so two descriptors of the same dbType are equal even with
		/// different text.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;		
			if (this.GetType() != obj.GetType())
				return false;
								
			BaseDescriptor BaseDescriptor = (BaseDescriptor)obj;
			if (this.dbType != BaseDescriptor.dbType)
				return false;			
						
			return true;			
		}

		public static bool operator == (BaseDescriptor obj1, BaseDescriptor obj2)
		{			
			// Casting to object avoids re-entering this operator during the null check.
			if ((object)obj1 == null)
				return (object)obj2 == null;
			return obj1.Equals(obj2);
		}

		public static bool operator != (BaseDescriptor obj1, BaseDescriptor obj2)
		{
			return !(obj1 == obj2);
		}

		public override int GetHashCode() 
		{			
			return dbType.ToString().GetHashCode();
		}
	}

	internal class DBVersionListBox : ListBox
	{
		public void AddItem(BaseVersion baseVersion)
		{
			int i = 0; // Где будем вставлять					
						  
			// Stops at the first item not less than the new one, so 3 added to 1,3,5 lands at
			// index 1, ahead of the equal item.
			foreach (BaseVersion bv in Items)
			{
				if(baseVersion <= bv)
					break;

				i++;
			}

			if(i == Items.Count)
				Items.Add(baseVersion);
			else
				Items.Insert(i, baseVersion);
		}

		public void AddItem(int scriptOrder)
		{
			int i = 0; // Где будем вставлять		
			// Every item must be an int here, or the cast throws.
			foreach (int sor in Items)
			{
				if(scriptOrder <= sor)
					break;

				i++;
			}

			if(i == Items.Count)
				Items.Add(scriptOrder);
			else
				Items.Insert(i, scriptOrder);
		}
	}	
}
