using System;
using System.Drawing;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// State of a service part shown by the console as an image
	/// </summary>
	public class ServiceState
	{
		private string description;
		private bool isError;
		private Image image16x16;
		private Image image32x32;
		private Icon icon;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="description">State text (tool tip)</param>
		/// <param name="isError">Whether the state is an error the user can react on</param>
		/// <param name="image16x16">Small image</param>
		/// <param name="image32x32">Medium image</param>
		/// <param name="icon">Icon</param>
		public ServiceState(string description, bool isError, Image image16x16, Image image32x32, Icon icon)
		{
			if (description == null)
			{
				throw new ArgumentNullException("description");
			}

			this.description = description;
			this.isError = isError;
			this.image16x16 = image16x16;
			this.image32x32 = image32x32;
			this.icon = icon;
		}

		public string Description
		{
			get { return description; }
		}

		public bool IsError
		{
			get { return isError; }
		}

		public Image Image16x16
		{
			get { return image16x16; }
		}

		public Image Image32x32
		{
			get { return image32x32; }
		}

		public Icon Icon
		{
			get { return icon; }
		}

		/// <summary>
		/// States are equal when their text and error flag are
		/// </summary>
		public override bool Equals(object obj)
		{
			ServiceState state = obj as ServiceState;
			if (state == null)
			{
				return false;
			}

			return description == state.description && isError == state.isError;
		}

		public override int GetHashCode()
		{
			return description.GetHashCode() ^ isError.GetHashCode();
		}
	}
}
