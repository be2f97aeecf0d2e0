/*
 * Checks that setting Checked to true twice raises ChekedChanged only once, passing the label
 * itself as sender, so an assignment that leaves the value unchanged raises nothing.
 */
using System;
using QuaneRen.BELVEFEN.Globals.Forms;
using Xunit;

namespace BELVEFEN.Globals.Forms.Tests
{
	public class CheckedLabelTests
	{
		[Fact]
		public void TickingTheBoxRaisesChekedChangedOnceWithTheLabelAsSender()
		{
			using (CheckedLabel label = new CheckedLabel())
			{
				int raised = 0;
				object sender = null;
				label.ChekedChanged += delegate(object s, EventArgs e) { raised++; sender = s; };

				label.Checked = true;
				label.Checked = true;

				Assert.Equal(1, raised);
				Assert.Same(label, sender);
				Assert.True(label.Checked);
			}
		}
	}
}
