/*
 * Identifies a directory column by its directory name and column name, comparing both
 * case-insensitively so the key works in hash-based collections.
 */
using System ;

namespace QuaneRen.MP2003.DataProviders.OleDb
{
	/// <summary><para>Ключ колонки справочника (имя справочника и имя колонки)</para></summary>
	internal class ColumnKey
	{
		private string						columnName = null ;
		private string						dirName = "" ;
	    
			

		public ColumnKey(string dirName , string columnName)
		{
			this.dirName = dirName ;
			this.columnName = columnName;
		}
	           
		public string DirName
		{
			get
			{         
				return dirName;         
			}
		}       
	    
		public string ColumnName
		{
			get
			{         
				return columnName;         
			}
		}

		/// <summary>
		/// Keys are equal only when they have the same runtime type and both names match ignoring
		/// case, so "Goods"/"PRICE" equals "goods"/"price".
		/// </summary>
		public override bool Equals(object obj)
        {
			if (obj == null )
			{
				return false ;
			}
			if (this.GetType() != obj.GetType())
			{
				return false ;
			}
			ColumnKey colKey = obj as ColumnKey ;
			if ( string.Compare(this.DirName , colKey.DirName , true ) != 0 )
			{
				return false ;
			}
			if ( string.Compare(this.ColumnName , colKey.ColumnName , true ) != 0 )
			{
				return false ;
			}
            
			return true ;
        }

		/// <summary>
		/// Only the directory name is hashed, so keys that differ only by column share a hash code;
		/// equal keys still hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return StringComparer.CurrentCultureIgnoreCase.GetHashCode(DirName);
		}
	}
}
