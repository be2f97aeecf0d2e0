/*
 * Shows a read-only plan of a hall. It draws the hall picture, but only when the hall currently in
 * the domain matches hallId and has one. It also draws every place from the place domain's Source
 * at its own coordinates. The constructor decodes the picture once and sizes a scrolling canvas
 * from PlanSize. On every paint, canvas_Paint redraws the picture and the places from that same
 * Source list.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// План зала (кнопка окна UpdateHallForm): картинка зала, если она есть, и столики из списка
	/// окна — квадраты или круги с их именами на своих местах.
	/// </summary>
	public class ShowHallForm : Form
	{
		private readonly IUpdateHallFormDomain mainDomain;
		private readonly Image hallPicture;

		public ShowHallForm(Form owner, IUpdateHallFormDomain mainDomain, int hallId)
		{
			this.mainDomain = mainDomain;
			Owner = owner;
			StartPosition = FormStartPosition.CenterParent;
			Text = "План зала";
			HallInfo hall = mainDomain.IHallDomain.IShowDomain.Source;
			// The picture is used only when the hall shown in the domain is the one asked for;
			// otherwise the places are drawn on a blank canvas.
			if (hall != null && hall.HallId == hallId && hall.HallPicture != null)
				hallPicture = new GUI.ImageConverter().BytesToImage(hall.HallPicture);

			Panel plan = new Panel();
			plan.Dock = DockStyle.Fill;
			plan.AutoScroll = true;
			PictureBox canvas = new PictureBox();
			Size size = PlanSize();
			canvas.Size = size;
			canvas.Paint += new PaintEventHandler(canvas_Paint);
			plan.Controls.Add(canvas);
			Controls.Add(plan);
			// The window fits the canvas but is capped at 1000×700, and the panel's AutoScroll
			// reaches the rest: a 1400×500 plan opens at 1000×500 with a horizontal scroll bar.
			ClientSize = new Size(Math.Min(size.Width, 1000), Math.Min(size.Height, 700));
		}

		private Size PlanSize()
		{
			// Starts from a 200×150 minimum and grows to the picture, then to each place's right
			// and bottom edge plus a 10-pixel margin. For example, a place at X 300 with width 60
			// needs a width of 370.
			int width = 200, height = 150;
			if (hallPicture != null)
			{
				width = Math.Max(width, hallPicture.Width);
				height = Math.Max(height, hallPicture.Height);
			}
			foreach (PlaceInfo place in mainDomain.IPlaceDomain.IShowDomain.Source)
			{
				width = Math.Max(width, place.PlaceX + place.PlaceSizeX + 10);
				height = Math.Max(height, place.PlaceY + place.PlaceSizeY + 10);
			}
			return new Size(width, height);
		}

		private void canvas_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if (hallPicture != null)
				g.DrawImage(hallPicture, 0, 0, hallPicture.Width, hallPicture.Height);
			GUI.ImageConverter converter = new GUI.ImageConverter();
			StringFormat centered = new StringFormat();
			centered.Alignment = StringAlignment.Center;
			centered.LineAlignment = StringAlignment.Center;
			foreach (PlaceInfo place in mainDomain.IPlaceDomain.IShowDomain.Source)
			{
				Rectangle bounds = new Rectangle(place.PlaceX, place.PlaceY, place.PlaceSizeX, place.PlaceSizeY);
				// A place's own picture wins over its view type. Without a picture, Round draws an
				// ellipse and any other type a rectangle, both filling the place bounds.
				if (place.PlacePicture != null)
				{
					using (Image image = converter.BytesToImage(place.PlacePicture))
						g.DrawImage(image, bounds);
				}
				else if (place.PlaceViewType == PlaceViewType.Round)
				{
					g.FillEllipse(Brushes.LightSteelBlue, bounds);
					g.DrawEllipse(Pens.Black, bounds);
				}
				else
				{
					g.FillRectangle(Brushes.LightSteelBlue, bounds);
					g.DrawRectangle(Pens.Black, bounds);
				}
				// The font size is at least 6, so a zero or negative PlaceFontSize still draws.
				// The name is centred in the place bounds both ways.
				using (Font font = new Font(Font.FontFamily, Math.Max(place.PlaceFontSize, 6)))
					g.DrawString(place.PlaceName, font, Brushes.Black, bounds, centered);
			}
		}
	}
}
