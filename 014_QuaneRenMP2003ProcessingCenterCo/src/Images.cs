using System.Drawing;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase
{
	/// <summary>
	/// Images of the console framework's own actions. No image file came with the part, so each
	/// is a blank placeholder of its size.
	/// </summary>
	internal static class Images
	{
		internal static Image Connect16x16
		{
			get { return new Bitmap(16, 16); }
		}

		internal static Image Connect32x32
		{
			get { return new Bitmap(32, 32); }
		}

		internal static Image Disconnect16x16
		{
			get { return new Bitmap(16, 16); }
		}

		internal static Image Disconnect32x32
		{
			get { return new Bitmap(32, 32); }
		}
	}
}
