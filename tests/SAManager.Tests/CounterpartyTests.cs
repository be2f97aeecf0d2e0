/*
 * Checks the counterparty and currency gates directly against the database. A company group and
 * one company are added, modified and soft-deleted. The group is refused deletion while it holds a
 * live company, then deleted and restored. Another test registers a presenter with the manager, so
 * a company added through a gate triggers a callback that merges the change into a list held by
 * the test. Currency ids are set by the caller, so a second add with the same id is refused.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Counterparty groups, counterparties and currencies through the gates CompanyPresenter and
	/// CurrencyPresenter call.
	/// </summary>
	[Collection("SAManager")]
	public class CounterpartyTests
	{
		private readonly SAManagerFixture fixture;

		public CounterpartyTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void GroupAndCompanyAreAddedAndModified()
		{
			CompanyGrpGate grpGate = new CompanyGrpGate();
			CompanyGate companyGate = new CompanyGate();
			CompanyGrp grp = new CompanyGrp();
			grp.Name = "Поставщики";
			// grp.Id is never set here, yet the company's parent link and the SQL checks below use
			// it after Add.
			grpGate.Add(grp);

			Company company = new Company();
			company.ParentGroup = grp;
			company.Name = "ООО Поставщик";
			company.ShortName = "Поставщик";
			company.TaxIdentNumber = "7702";
			company.PayVat = true;
			companyGate.Add(company);

			Assert.Equal("Поставщики", fixture.Scalar("SELECT COMPANYGRPNAME FROM COMPANYGRP WHERE COMPANYGRPID = " + grp.Id));
			Assert.Equal(grp.Id, fixture.Scalar("SELECT COMPANYGRPID FROM COMPANY WHERE COMPANYID = " + company.Id));
			Assert.Equal("Поставщик", fixture.Scalar("SELECT COMPANYSNAME FROM COMPANY WHERE COMPANYID = " + company.Id));

			// Modify is given a new Company built from the group's first listed company, not the
			// listed object itself.
			Company changed = new Company(companyGate.GetCompanyObjects(grp, false)[0]);
			changed.Name = "ООО Новый поставщик";
			companyGate.Modify(changed);
			Assert.Equal("ООО Новый поставщик", companyGate.GetCompanyObjects(grp, false)[0].Name);

			// A group with a company stays; without it, it goes and comes back.
			Assert.Throws<ServerPolicyException>(() => grpGate.Delete(grp));
			companyGate.Delete(changed);
			// With false the deleted company is no longer listed, and with true exactly one
			// company comes back for the group.
			Assert.Empty(companyGate.GetCompanyObjects(grp, false));
			Assert.Single(companyGate.GetCompanyObjects(grp, true));
			grpGate.Delete(grp);
			// Delete only marks the group IsDeleted, and Restore clears the mark on the same row,
			// so the group stays listed in both states.
			Assert.True(grpGate.GetCompanyGrpObjects().Find(g => g.Id == grp.Id).IsDeleted);
			grpGate.Restore(grp);
			Assert.False(grpGate.GetCompanyGrpObjects().Find(g => g.Id == grp.Id).IsDeleted);
		}

		/// <summary>An open window's list takes a company added elsewhere (DomainsManager's notification).</summary>
		[Fact]
		public void OpenListTakesTheLatestModifications()
		{
			CompanyGrp grp = new CompanyGrp();
			grp.Name = "Покупатели";
			new CompanyGrpGate().Add(grp);
			Company first = new Company();
			first.ParentGroup = grp;
			first.Name = "Первый";
			new CompanyGate().Add(first);

			List<Company> shown = new CompanyGate().GetCompanyObjects(grp, false);
			bool updated = false;
			// The callback runs ModificationManager.UpdateList on the list the test holds and
			// records whether it reported a change.
			ListPresenter presenter = new ListPresenter(delegate { updated = ModificationManager.UpdateList(shown); });
			// Registered only around the add and removed in finally, so a failing add leaves no
			// presenter behind for other tests.
			fixture.Manager.RegisterPresenterForNotifications(presenter);
			try
			{
				Company second = new Company();
				second.ParentGroup = grp;
				second.Name = "Второй";
				new CompanyGate().Add(second);
			}
			finally
			{
				fixture.Manager.UnregisterPresenter(presenter);
			}

			Assert.True(updated);
			// The company added while registered is appended after the one already in the list, in
			// that order.
			Assert.Equal(new[] { "Первый", "Второй" }, shown.ConvertAll(c => c.Name).ToArray());
		}

		[Fact]
		public void CurrencyIsAddedWithItsCodeAndModified()
		{
			CurrencyGate gate = new CurrencyGate();
			Currency currency = new Currency();
			// The id is chosen by the caller rather than generated, and 978 is then the key for
			// the duplicate check and every query below.
			currency.Id = 978;
			currency.Name = "Евро";
			currency.Rate = 90.5m;
			gate.Add(currency);

			Currency same = new Currency();
			same.Id = 978;
			same.Name = "Другое";
			// Same id with a different name: the test expects the second add refused.
			Assert.Throws<ServerPolicyException>(() => gate.Add(same));

			currency.Rate = 91.25m;
			gate.Modify(currency);
			// The stored rate equals the decimal given, with no scaling.
			Assert.Equal(91.25m, fixture.Scalar("SELECT CURRENCYRATE FROM CURRENCY WHERE CURRENCYID = 978"));

			gate.Delete(currency);
			// After Delete the currency is found in the list asked for with true. After Restore it
			// is in the false list again, under its original name.
			Assert.Contains(gate.GetCurrencyObjects(true), c => c.Id == 978);
			gate.Restore(currency);
			Assert.Contains(gate.GetCurrencyObjects(false), c => c.Id == 978 && c.Name == "Евро");
		}

		/// <summary>
		/// Ignores the sales area and forwards each modification notification from the manager to
		/// the test's callback.
		/// </summary>
		private class ListPresenter : QuaneRen.MP2003.SAManager.Domain.BaseFunctionality.IPresenter
		{
			private readonly System.Action apply;

			public ListPresenter(System.Action apply)
			{
				this.apply = apply;
			}

			public void SetSareaId(int? sareaId)
			{
			}

			public void ApplyLatestDataModifications()
			{
				apply();
			}
		}
	}
}
