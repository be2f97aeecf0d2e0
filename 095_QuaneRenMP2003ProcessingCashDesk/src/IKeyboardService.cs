/*
 * On-screen input for text, optionally as a password, and for money, integers and quantities.
 * Overloads can preset a value and, for numbers and quantities, a length or quantity cap. The Show
 * methods only open a keyboard. The Get methods return a bool and hand the entered value back
 * through an out parameter.
 */
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	public interface IKeyboardService
	{
		void ShowKeyboard( bool isPassword );
		void ShowKeyboard( string value );
		void ShowKeyboard( string value, bool isPassword );
		void ShowKeyboard();

		void ShowMoneyKeyboard();
		void ShowMoneyKeyboard( Money value );

		void ShowNumberKeyboard();
		void ShowNumberKeyboard( int value );
		void ShowNumberKeyboard( int value, int maxLen );

		void ShowQuantityKeyboard();
		void ShowQuantityKeyboard( Quantity value );
		void ShowQuantityKeyboard( Quantity value, Quantity maxQuantity );

		bool GetString( out string result, bool isPassword );
		bool GetString( out string result, string value );
		bool GetString( out string result, string value, bool isPassword );
		bool GetString( out string result );

		bool GetSumma( out Money result );
		bool GetSumma( out Money result, Money value );

		bool GetNumber( out int result );
		bool GetNumber( out int result, int value );
		bool GetNumber( out int result, int value, int maxLen );

		bool GetQuantity( out Quantity result );
		bool GetQuantity( out Quantity result, Quantity value );
		bool GetQuantity( out Quantity result, Quantity value, Quantity maxQuantity );
	}
}
