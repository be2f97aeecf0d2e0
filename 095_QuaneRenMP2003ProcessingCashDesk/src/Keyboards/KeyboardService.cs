using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Services;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards
{
    /// <summary>
    /// Сервис отображения клавиатуры.
    /// </summary>
    internal class KeyboardService : IKeyboardService
    {
        /// <summary>
        /// The session is handed to each controller, and nothing else is kept between calls.
        /// </summary>
        private readonly ISession session;

        public KeyboardService(ISession session)
        {
            this.session = session;
        }

        #region IKeyboardService Members

        public void ShowKeyboard(bool isPassword)
        {
            // Each call creates a fresh controller, so no input or flags carry over from one call
            // to the next.
            new KeyboardController(session).ShowKeyboard(isPassword);
        }

        public void ShowKeyboard(string value)
        {
            new KeyboardController(session).ShowKeyboard(value);
        }

        public void ShowKeyboard(string value, bool isPassword)
        {
            new KeyboardController(session).ShowKeyboard(value, isPassword);
        }

        public void ShowKeyboard()
        {
            new KeyboardController(session).ShowKeyboard();
        }

        public bool GetString( out string result, bool isPassword )
        {
            return new KeyboardController(session).GetString( out result, isPassword );
        }

        public bool GetString( out string result, string value )
        {
            return new KeyboardController(session).GetString( out result, value );
        }

        public bool GetString( out string result, string value, bool isPassword )
        {
            return new KeyboardController(session).GetString( out result, value, isPassword );
        }
        
        public bool GetString( out string result )
        {
            return new KeyboardController(session).GetString( out result );
        }

        public void ShowMoneyKeyboard()
        {
            // This shows the keyboard only; no value is returned to the caller.
            new MoneyKeyboardController(session).ShowMoneyKeyboard();
        }

        public void ShowMoneyKeyboard(Money value)
        {
            new MoneyKeyboardController(session).ShowMoneyKeyboard(value);
        }

        public bool GetSumma( out Money result )
        {
            // The return value tells whether the user confirmed. The out value is filled either
            // way.
            return new MoneyKeyboardController(session).GetSumma( out result );
        }

        public bool GetSumma( out Money result, Money value )
        {
            return new MoneyKeyboardController(session).GetSumma( out result, value );
        }

        public void ShowNumberKeyboard()
        {
            new NumberKeyboardController(session).ShowNumberKeyboard();
        }

        public void ShowNumberKeyboard(int value)
        {
            new NumberKeyboardController(session).ShowNumberKeyboard(value);
        }

        public void ShowNumberKeyboard(int value, int maxLen)
        {
            new NumberKeyboardController(session).ShowNumberKeyboard(value, maxLen);
        }

        public bool GetNumber( out int result )
        {
            return new NumberKeyboardController(session).GetNumber( out result );
        }

        public bool GetNumber( out int result, int value )
        {
            return new NumberKeyboardController(session).GetNumber( out result, value );
        }

        public bool GetNumber( out int result, int value, int maxLen )
        {
            return new NumberKeyboardController(session).GetNumber( out result, value, maxLen );
        }
        
        public void ShowQuantityKeyboard()
        {
            new QuantityKeyboardController(session).ShowQuantityKeyboard();
        }
        
        public void ShowQuantityKeyboard(Quantity value)
        {
            new QuantityKeyboardController(session).ShowQuantityKeyboard(value);
        }

        public void ShowQuantityKeyboard(Quantity value, Quantity maxQuantity)
        {
            new QuantityKeyboardController(session).ShowQuantityKeyboard(value, maxQuantity);
        }

        public bool GetQuantity( out Quantity result )
        {
            return new QuantityKeyboardController(session).GetQuantity( out result );
        }

        public bool GetQuantity( out Quantity result, Quantity value )
        {
            return new QuantityKeyboardController(session).GetQuantity( out result, value );
        }

        public bool GetQuantity( out Quantity result, Quantity value, Quantity maxQuantity )
        {
            return new QuantityKeyboardController(session).GetQuantity( out result, value, maxQuantity );
        }
        
        #endregion IKeyboardService Members
    }
    /// <summary>
    /// Контроллер денежной клавиатуры.
    /// </summary>
    public class MoneyKeyboardController : GuiController<IMoneyKeyboardPresenter>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public MoneyKeyboardController( ISession session ) : base( session )
        {
        }

        /// <summary>
        /// This is the starting amount for the view; null means the field starts empty.
        /// </summary>
        private Money? summa;
        private bool isSendMessage = false;

        /// <summary>
        /// Отправлять ли сообщение об ошибке.
        /// </summary>
        public bool IsSendMessage
        {
            get { return isSendMessage; }
        }

        /// <summary>
        /// Сумма, введенная пользователем.
        /// </summary>
        public Money? Summa
        {
            get { return summa; }
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowMoneyKeyboard()
        {
            ShowMoneyKeyboard( null );
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowMoneyKeyboard( Money? value )
        {
            summa = value;
            // True marks show-only mode. The GetSumma overloads set it false because they read the
            // result back.
            isSendMessage = true;
            Show();
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetSumma( out Money result, Money? value )
        {
            // The flag must be cleared before Show, because the view is displayed with the current
            // state.
            summa = value;
            isSendMessage = false;
            Show();

            // Read once Show returns, and assigned even on cancel, so callers must check the
            // returned flag.
            result = Presenter.MoneyValue;

            return Presenter.IsOk;
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetSumma( out Money result )
        {
            return GetSumma( out result, null );
        }
    }
    /// <summary>
    /// Контроллер клавиатуры ввода чисел.
    /// </summary>
    public class NumberKeyboardController : GuiController<INumberKeyboardPresenter>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public NumberKeyboardController( ISession session ) : base( session )
        {
        }

        private int? number;
        private bool isSendMessage = false;
        /// <summary>
        /// null means no length limit was given.
        /// </summary>
        private int? maxLen;

        /// <summary>
        /// Создавать ли сообщение об ошибке.
        /// </summary>
        public bool IsSendMessage
        {
            get { return isSendMessage; }
        }

        /// <summary>
        /// Максимальная длина числа. 
        /// </summary>
        public int? MaxLen
        {
            get { return maxLen; }
        }

        /// <summary>
        /// Число, введенное пользователем.
        /// </summary>
        public int? Number
        {
            get { return number; }
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowNumberKeyboard()
        {
            ShowNumberKeyboard( null, null );
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowNumberKeyboard( int value )
        {
            ShowNumberKeyboard( value, null );
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowNumberKeyboard( int? value, int? maxLen )
        {
            this.number = value;
            this.maxLen = maxLen;
            // True marks show-only mode, where the caller reads nothing back.
            isSendMessage = true;
            Show();
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetNumber( out int result, int? value, int? maxLen )
        {
            this.number = value;
            this.maxLen = maxLen;
            // The state is set before Show so the view starts from this value and limit.
            isSendMessage = false;
            Show();

            // Assigned even when the user cancels; only the return value tells whether it was
            // confirmed.
            result = Presenter.NumberValue;

            return Presenter.IsOk;
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetNumber( out int result, int? value )
        {
            return GetNumber( out result, value, null );
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetNumber( out int result )
        {
            return GetNumber( out result, null, null );
        }
    }
    /// <summary>
    /// Контроллер клавиатуры ввода количества.
    /// </summary>
    public class QuantityKeyboardController : GuiController<IQuantityKeyboardPresenter>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public QuantityKeyboardController( ISession session ) : base( session )
        {
        }

        private Quantity? quantity;
        private bool isSendMessage;
        /// <summary>
        /// null means no upper bound on the quantity.
        /// </summary>
        private Quantity? maxQuantity;

        /// <summary>
        /// Максимальное количество.
        /// </summary>
        public Quantity? MaxQuantity
        {
            get { return maxQuantity; }
        }

        /// <summary>
        /// Отправлять ли сообщение об ошибке.
        /// </summary>
        public bool IsSendMessage
        {
            get { return isSendMessage; }
        }

        /// <summary>
        /// Количество, введенное пользователем.
        /// </summary>
        public Quantity? Quantity
        {
            get { return quantity; }
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowQuantityKeyboard()
        {
            ShowQuantityKeyboard( null, null );
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowQuantityKeyboard( Quantity? value )
        {
            ShowQuantityKeyboard( value, null );
        }

        /// <summary>
        /// Показывает клавиатуру.
        /// </summary>
        public void ShowQuantityKeyboard( Quantity? value, Quantity? maxQuantity )
        {
            this.quantity = value;
            this.maxQuantity = maxQuantity;
            // True marks show-only mode, where no result is returned.
            isSendMessage = true;
            Show();
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetQuantity( out Quantity result )
        {
            return GetQuantity( out result, null, null );
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        public bool GetQuantity( out Quantity result, Quantity value )
        {
            return GetQuantity( out result, value, null );
        }

        /// <summary>
        /// Показывает клавиатуру и возвращает результат ввода пользователя.
        /// </summary>
        /// <remarks>maxQuantity определяет, какое максимальное количество можно ввести на клавиатуре.</remarks>
        public bool GetQuantity( out Quantity result, Quantity? value, Quantity? maxQuantity  )
        {
            this.quantity = value;
            this.maxQuantity = maxQuantity;
            // The state is set before Show so the view opens with this value and limit.
            isSendMessage = false;
            Show();

            // Assigned even when cancelled; the caller must check the returned flag.
            result = Presenter.QuantityValue;

            return Presenter.IsOk;
        }
    }
    /// <summary>
    /// Контроллер клавиатуры.
    /// </summary>
    public class KeyboardController : GuiController<IKeyboardPresenter>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public KeyboardController( ISession session ) : base( session )
        {
        }
        
        /// <summary>
        /// Every Show and Get overload sets this again, so a previous value never lingers.
        /// </summary>
        private bool isPassword = false;
        private string stringValue;
        private bool isSendMessage;

        /// <summary>
        /// Необходимо ли отправлять сообщение об ошибке.
        /// </summary>
        public bool IsSendMessage
        {
            get { return isSendMessage; }
        }

        /// <summary>
        /// Строка, введенная пользователем.
        /// </summary>
        public string StringValue
        {
            get { return stringValue; }
        }

        /// <summary>
        /// Является ли вводимая строка паролем.
        /// </summary>
        public bool IsPassword
        {
            get { return isPassword; }
        }

        /// <summary>
        /// Показывает клавиатуру с пустым полем ввода.
        /// </summary>
        public void ShowKeyboard( bool isPassword )
        {
            // An empty string, not null, is the starting text for a blank field.
            ShowKeyboard( string.Empty, isPassword );
        }

        /// <summary>
        /// Показывает клавиатуру с предзаполненным полем ввода.
        /// </summary>
        public void ShowKeyboard( string value )
        {
            ShowKeyboard( value, false );
        }

        /// <summary>
        /// Показывает клавиатуру с пустым полем ввода.
        /// </summary>
        public void ShowKeyboard()
        {
            ShowKeyboard( string.Empty, false );
        }

        /// <summary>
        /// Показывает клавиатуру с предзаполненным полем ввода и возможностью указания пароля.
        /// </summary>
        public void ShowKeyboard( string value, bool isPassword )
        {
            this.isPassword = isPassword;
            this.stringValue = value;
            // True marks show-only mode. GetString clears it because the typed string is read
            // back.
            this.isSendMessage = true;
            Show();
        }

        /// <summary>
        /// Показывает клавиатуру ввода строки и возвращает результат.
        /// </summary>
        public bool GetString( out string result )
        {
            return GetString( out result, string.Empty, false );
        }

        /// <summary>
        /// Показывает клавиатуру ввода строки и возвращает результат.
        /// </summary>
        public bool GetString( out string result, bool isPassword )
        {
            return GetString( out result, string.Empty, isPassword );
        }

        /// <summary>
        /// Показывает клавиатуру ввода строки и возвращает результат.
        /// </summary>
        public bool GetString( out string result, string value )
        {
            return GetString( out result, value, false );
        }

        /// <summary>
        /// Показывает клавиатуру ввода строки и возвращает результат.
        /// </summary>
        public bool GetString( out string result, string value, bool isPassword )
        {
            this.isPassword = isPassword;
            this.stringValue = value;
            // Must be set before Show so the view opens in result-returning mode.
            this.isSendMessage = false;
            Show();

            // Assigned even when cancelled; only the returned flag tells a confirmed entry from a
            // cancelled one.
            result = Presenter.StringValue;

            return Presenter.IsOk;
        }
    }
}
