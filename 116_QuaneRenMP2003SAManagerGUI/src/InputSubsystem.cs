using System;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Подсистемы ввода, которым главное окно раздаёт данные устройств.
    /// </summary>
    public enum InputSubsystems
    {
        Panel,
        Card,
        Barcode
    }

    /// <summary>
    /// Символ, введённый с клавиатуры (или со сканера, подключённого как клавиатура).
    /// </summary>
    public class InputSubsystemSymbolEventArgs : EventArgs
    {
        private readonly char symbol;

        public InputSubsystemSymbolEventArgs(char symbol)
        {
            this.symbol = symbol;
        }

        public char Symbol
        {
            get { return symbol; }
        }
    }

    /// <summary>
    /// Подсистема ввода программы: ловит символы клавиатуры всех окон (SymbolWasReceived) и
    /// раздаёт данные устройств подсистемам: панели (вход), картам и штрихкодам.
    /// </summary>
    public class InputSubsystem : InputSubSistemEvents, IMessageFilter
    {
        private const int WM_CHAR = 0x0102;
        private static InputSubsystem instance;
        private static readonly object sync = new object();

        public event EventHandler<InputSubsystemSymbolEventArgs> SymbolWasReceived;
        public event InfoEventHandler BarcCodeSubSystemGotMessage;
        public event InfoEventHandler DCardCodeSubSystemGotMessage;
        public event InfoEventHandler AutorizationSubSystemGotMessage;

        private InputSubsystem()
        {
            Application.AddMessageFilter(this);
        }

        public static InputSubsystem GetInstance()
        {
            lock (sync)
            {
                if (instance == null)
                    instance = new InputSubsystem();
                return instance;
            }
        }

        /// <summary>Передаёт данные устройства подсистеме.</summary>
        public void SendMessage(InputSubsystems subsystem, string message)
        {
            InfoEventHandler handler;
            switch (subsystem)
            {
                case InputSubsystems.Barcode:
                    handler = BarcCodeSubSystemGotMessage;
                    break;
                case InputSubsystems.Card:
                    handler = DCardCodeSubSystemGotMessage;
                    break;
                default:
                    handler = AutorizationSubSystemGotMessage;
                    break;
            }
            if (handler != null)
                handler(this, new InfoEventArgs(message));
        }

        /// <summary>Символы не задерживаются: окна получают их как обычно.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_CHAR)
            {
                EventHandler<InputSubsystemSymbolEventArgs> handler = SymbolWasReceived;
                if (handler != null)
                    handler(this, new InputSubsystemSymbolEventArgs((char)m.WParam.ToInt32()));
            }
            return false;
        }
    }
}
