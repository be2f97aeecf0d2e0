/*
 * Resolves profile colors by purpose. A color stored by the profile wins, and any purpose the
 * profile left out falls back to a system color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Цвета экранов кассы, задаваемые профилем.
	/// </summary>
	public enum UserColors
	{
		Background,
		Font,
		CaptionBackground,
		CaptionFont,
		ActiveForm,
		NormalBackroundColorTwo,
		userColor4,
		userColor5
	}

	/// <summary>
	/// Цвета профиля; незаданный цвет — цвет по умолчанию для своего назначения.
	/// </summary>
	[Serializable]
	public class CashColors
	{
		private readonly Dictionary<UserColors, Color> colors;

		public CashColors(Dictionary<UserColors, Color> colors)
		{
			// A null map is replaced by an empty one, so every lookup then returns the fallback.
			this.colors = colors ?? new Dictionary<UserColors, Color>();
		}

		public Color this[UserColors key]
		{
			get
			{
				Color color;
				if (colors.TryGetValue(key, out color))
				{
					return color;
				}
				switch (key)
				{
					// Font and userColor5 share the control text color.
					case UserColors.Font:
					case UserColors.userColor5:
						return SystemColors.ControlText;
					case UserColors.CaptionBackground:
						return SystemColors.ActiveCaption;
					case UserColors.CaptionFont:
						return SystemColors.ActiveCaptionText;
					case UserColors.ActiveForm:
						return SystemColors.Window;
					// Background, NormalBackroundColorTwo and userColor4 all land here.
					default:
						return SystemColors.Control;
				}
			}
		}
	}
}
