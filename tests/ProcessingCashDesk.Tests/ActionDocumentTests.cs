/*
 * Saves a binary-serialized account-opening document into cash slot 7 and closes the session. It
 * then opens a new session on the same till database, reads the slot back and checks the restored
 * fields. Delete followed by a null Load ends the cycle. SessionManager is one shared instance, so
 * its context manager is set before each session is opened.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// An interrupted account opening kept in a cash slot the way 097's ActionDocumentHolder keeps it (a binary
	/// serialized document), found again after a restart.
	/// </summary>
	public class ActionDocumentTests
	{
		[Fact]
		public void AnInterruptedOpeningIsInItsSlotAfterARestart()
		{
			TillDatabase db = new TillDatabase("slot");
			SessionManager.Instance.ContextManager = db.ContextManager();
			ICashSlotGateway slots = SessionManager.Instance.OpenGuestSession().GetGateway<ICashSlotGateway>();
			OpenDepositActionDocument document = new OpenDepositActionDocument();
			document.Client = new Client(9, 1, null, "Иванов", null, false, 0, "", "", null);
			document.Summa = new Money(500m);
			document.BasicAccountOpened = true;
			document.IsCanCancel = false;
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, document);
			slots.Save(new CashSlot(7, stream.ToArray()));
			// A second save under the same slot number must neither fail nor leave Load a
			// duplicate to choose from.
			slots.Save(new CashSlot(7, stream.ToArray()));
			SessionManager.Instance.CloseSession();

			// The restart: a new session on the same database.
			SessionManager.Instance.ContextManager = db.ContextManager();
			slots = SessionManager.Instance.OpenGuestSession().GetGateway<ICashSlotGateway>();
			CashSlot slot = slots.Load(7);
			OpenDepositActionDocument restored = (OpenDepositActionDocument)new BinaryFormatter().Deserialize(new MemoryStream(slot.SlotData));
			// The restored document is passed through InitAfterDeserialization with null before
			// its fields are read.
			restored.InitAfterDeserialization(null);

			Assert.Equal("Иванов", restored.Client.ClientName);
			Assert.Equal(new Money(500m), restored.Summa);
			Assert.True(restored.BasicAccountOpened);
			// BonusAccountOpened was never set, so it must come back false.
			Assert.False(restored.BonusAccountOpened);
			Assert.False(restored.IsCanCancel);

			slots.Delete(7);
			Assert.Null(slots.Load(7));
			SessionManager.Instance.CloseSession();
		}
	}
}
