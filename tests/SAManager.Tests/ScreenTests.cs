using System;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The screens that came in build their windows from their resources (.resx, UIResurces) on their domains.
	/// </summary>
	[Collection("SAManager")]
	public class ScreenTests
	{
		private readonly SAManagerFixture fixture;

		public ScreenTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ListScreensAreBuilt()
		{
			// ParentForm reads the profile at start; its numbers (record limits ...) default to 0.
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					Form[] forms =
					{
						new ClntGrpForm(fixture.Manager.ClntGrpFormDomain),
						new ClntForm(fixture.Manager.ClntFormDomain, null),
						new CashierForm(fixture.Manager.CashierFormDomain),
						new CashierGrp(fixture.Manager.CashierGrpFormDomain),
						new TaxGrpForm(fixture.Manager.TaxGrpFormDomain),
						new PrcLevelForm(fixture.Manager.PrcLevelFormDomain),
						new BarcForm(fixture.Manager.BarcFormDomain),
						new DCardForm(fixture.Manager.DCardFormDomain),
						new TxtBinForm(fixture.Manager.TxtBinFormDomain)
					};
					foreach (Form form in forms)
					{
						Assert.False(string.IsNullOrEmpty(form.Name));
						form.Dispose();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}
	}
}
