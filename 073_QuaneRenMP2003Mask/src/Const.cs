using System;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Имена файлов редактора маски: его настройки и маска по умолчанию рядом с программой.
	/// </summary>
	public class Const
	{
		public const string SettingsFileName = "MaskEditor.xml";
		public static readonly string MaskFileName = AppDomain.CurrentDomain.BaseDirectory + "DefaultMask.msk";
	}
}
