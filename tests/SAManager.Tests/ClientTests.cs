/*
 * Exercises the client window domains and the form and card gates. One client is added with a
 * questionnaire answer and a discount card, saved and reloaded. The client is then modified,
 * refused under a near-duplicate name, found through the list's WHERE clause and deleted. A second
 * test runs the client import on an STA thread whose WinForms timer closes every open form. It
 * checks that a refusal was shown and that no cards were written. Domain changes are checked only
 * after Save, while the gates are created directly and queried on their own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Clients through the domains and gates as ClntForm and UpdateClntFullForm call them, and the client import (066).
	/// </summary>
	[Collection("SAManager")]
	public class ClientTests
	{
		private readonly SAManagerFixture fixture;

		public ClientTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ClientIsAddedWithACardAndAnswersThenModifiedAndFoundInTheList()
		{
			// Seed rows are client group 801 and property group 802, which the new client takes,
			// plus questionnaire 803 with its single item 804, which is answered below.
			fixture.Execute("INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME) VALUES (801, 'Розница'); " +
				"INSERT INTO PROPERTYGRP (PROPERTYGRPID, PROPERTYGRPNAME) VALUES (802, 'VIP'); " +
				"INSERT INTO CLNTFORM (CLNTFORMID, CLNTFORMNAME) VALUES (803, 'Анкета'); " +
				"INSERT INTO CLNTFORMITEMS (CLNTFORMITEMID, CLNTFORMID, CLNTFORMITEM) VALUES (804, 803, 'Город')");
			// Other tests write clients straight into the tables: the key counters catch up as at login.
			fixture.Manager.SyncKeys();
			IClntFormDomain main = fixture.Manager.ClntFormDomain;

			// UpdateClntFullForm: add, then its cards and questionnaire answers, then Save.
			IUpdateClntFormDomain update = main.IUpdateClntFormDomain;
			update.IClntGrpDomain.IShowDomain.LoadNotDeletedData(0);
			// The count of 1 assumes the seeded group is the only not-deleted client group in the
			// shared database at this point.
			Assert.Equal(1, update.IClntGrpDomain.IShowDomain.Source.Rows.Count);
			Assert.Equal("VIP", update.IChoosePropertyGrpFormDomain.GetPropertyGrps()[0].PropertyGrpName);
			// Returns the new client's id. 801 is the group, the fifth argument is the locked flag
			// (false here) and 802 is the property group.
			int id = update.IClntDomain.IAddDomain.Add("Иванов И.И.", 801, null, new DateTime(1980, 5, 17), false,
				"ivanov@shop.local", null, 802);
			ClientFormGate forms = new ClientFormGate();
			// Index 0 is the seeded questionnaire and its item 0 is the single seeded item, whose
			// answer is written and then saved for this client.
			List<ClientForm> answers = forms.GetClientFormObjectsWithResults(id, DateTime.Now);
			answers[0].ClientFormItems[0].ResultValue = "Москва";
			forms.SaveFormResults(answers, id);
			DCardGate cards = new DCardGate();
			// An empty Id marks the card as not yet stored, and the client id passed with the list
			// is the one GetDCards reports back.
			cards.SaveDcards(new List<DCard> { new DCard { Id = "", Code = "2000001", Name = "Карта 1", IsPayment = true } }, id);
			update.Save();
			update.Clear();
			Assert.Equal("Москва", forms.GetClientFormObjectsWithResults(id, DateTime.Now)[0].ClientFormItems[0].ResultValue);
			Assert.True(cards.IsAnyCard("2000001"));
			Assert.Equal(id, cards.GetDCards(id)[0].ClntId);

			// Modify: the stored record comes back, the name changes; another client may not take it.
			update = main.IUpdateClntFormDomain;
			// Reloads the saved client into a fresh update domain, and its birthday and property
			// group must come back as added.
			update.IClntDomain.IShowDomain.LoadRecordIntoDataSet(id);
			ClntInfo info = update.IClntDomain.IShowDomain.Source;
			Assert.Equal(new DateTime(1980, 5, 17), info.ClntBirthday);
			Assert.Equal("VIP", info.PropertyGrpInfo.Value.PropertyGrpName);
			// The sixth argument true is what makes ISLOCKED read 1 after Save. A phone is passed,
			// and the last argument is null where Add passed 802.
			update.IClntDomain.IModifyDomain.Modify(id, "Иванов Иван", 801, null, info.ClntBirthday, true, info.ClntEMail, "+7 900", null);
			update.Save();
			Assert.Equal(1, fixture.Scalar("SELECT ISLOCKED FROM CLNT WHERE CLNTID = " + id));
			// Differs from the stored name only in case and a leading space, and the test expects
			// Save to refuse it.
			update.IClntDomain.IAddDomain.Add(" иванов иван", 801, null, null, false, null, null, null);
			Assert.Throws<ServerPolicyException>(() => update.Save());

			// ClntForm's list: the WHERE clause the window builds, limited by the profile's number.
			IClntFormShowClntDomain show = main.IClntDomain.IShowDomain;
			// A prefix match on the name among rows whose delete flag is 0, built from the
			// domain's own column names, with a trailing space left as the window leaves it.
			string where = string.Format("{0} = 0 AND {1} LIKE '{2}%' ", show.DelflagColumnName, show.ClntNameColumnName, "Иванов");
			// LoadData returns the number of rows it loaded under the limit of 10, and exactly the
			// one client matches.
			Assert.Equal(1, show.LoadData(10, where));
			Assert.Equal(1, main.IClntDomain.GetNumberOfClntRecords(where));
			main.IClntDomain.IDeleteDomain.Delete(id);
			main.Save();
			// Same clause after the delete: the flag is no longer 0, so the count drops to zero.
			Assert.Equal(0, main.IClntDomain.GetNumberOfClntRecords(where));
			main.Clear();
		}

		[Fact]
		public void TheImportPlugInRefusesWithoutADeviceLicence()
		{
			// The card count before the import, which must be unchanged at the end to show the
			// import wrote nothing.
			long cardsBefore = Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM DCARD"));
			IClntFormDomain main = fixture.Manager.ClntFormDomain;
			Exception error = null;
			bool refusalShown = false;
			// The import shows a modal box, so it runs on a thread of its own whose message loop
			// the timer can tick in.
			Thread thread = new Thread(delegate()
			{
				try
				{
					// 066 shows its licence refusal in a message box: the timer closes it as the user would.
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 300;
					timer.Tick += delegate
					{
						// Copies the open forms into a list so they can be closed while iterating.
						// Any open form counts as the refusal, so the check relies on no other
						// form being open.
						foreach (Form form in new List<Form>(EnumerateForms()))
						{
							refusalShown = true;
							form.Close();
						}
					};
					timer.Start();
					main.IClntDomain.Import(null, null);
					// Stopped only after Import returns, that is, once the box has been closed and
					// its modal loop has ended.
					timer.Stop();
				}
				catch (Exception ex)
				{
					// Kept and asserted on the test thread, because an exception left on this
					// thread would not fail the test.
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// A 60-second limit turns a box that never closes into a failed assertion instead of a
			// hung run.
			Assert.True(thread.Join(60000));
			Assert.Null(error);
			Assert.True(refusalShown);
			Assert.Equal(cardsBefore, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM DCARD")));
			main.Clear();
		}

		/// <summary>
		/// Gives Application.OpenForms a typed sequence, and the caller copies it into a list
		/// before closing anything.
		/// </summary>
		private static IEnumerable<Form> EnumerateForms()
		{
			foreach (Form form in Application.OpenForms)
				yield return form;
		}
	}
}
