/*
 * Event argument that carries one selected Account. The constructor sets it and the
 * SelectedAccount property only reads it back.
 */
using System;

using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	#region FindAccountEventArgs
	
	public class FindAccountEventArgs : EventArgs
	{
		private Account selectedAccount;

		public FindAccountEventArgs( Account selectedAccount )
		{
			this.selectedAccount = selectedAccount;
		}

		public Account SelectedAccount
		{
			get { return selectedAccount; }
		}
	}

	#endregion
}
