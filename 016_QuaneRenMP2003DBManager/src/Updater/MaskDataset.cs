using System;
using System.Data;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Маска обмена, хранимая в файле скриптов (ScriptFile.SetMask/GetMask) как XML.
	/// Здесь только то, что нужно ScriptFile: набор данных с его именем. Таблицы маски,
	/// которые читает редактор маски (073), добавит тот, кто введёт 073 в сборку.
	/// </summary>
	[Serializable]
	public partial class MaskDataset : DataSet
	{
		public MaskDataset()
		{
			this.DataSetName = "MaskDataset";
		}
	}
}
