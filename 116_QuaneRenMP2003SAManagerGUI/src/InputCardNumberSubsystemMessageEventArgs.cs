using System;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>Номер карты (или строка сканера документов) от подсистемы ввода карт.</summary>
    public delegate void InputCardNumberSubsystemMessageWasReceivedEventHandler(object sender, InputCardNumberSubsystemMessageEventArgs e);

    public class InputCardNumberSubsystemMessageEventArgs : EventArgs
    {
        private readonly string message;

        public InputCardNumberSubsystemMessageEventArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
        }
    }
}
