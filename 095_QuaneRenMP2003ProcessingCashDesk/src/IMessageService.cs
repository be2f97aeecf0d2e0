/*
 * Dialogs that controllers use to talk to the cashier: errors, info, warnings and exception
 * logging. The confirm and question variants return a bool, and the controllers here go ahead only
 * when ShowQuestion returns true.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	public interface IMessageService
	{
		void ShowError( string msg, string caption );
		void ShowError( string msg );
		void ShowAndLogException( Exception err );

		bool ShowErrorConfirm( string msg );
		bool ShowErrorConfirm( string msg, string caption );
		void ShowInfo( string msg );

		void ShowInfo( string msg, string caption);
		bool ShowQuestion( string msg );
		bool ShowQuestion( string msg, string caption );
		bool ShowQuestion( string msg, string caption, string yesText, string noText );
		void ShowWarning( string msg, string caption );
		void ShowWarning( string msg );

		bool ShowWarningConfirm( string msg, string caption );
		bool ShowWarningConfirm( string msg );
	}
}
