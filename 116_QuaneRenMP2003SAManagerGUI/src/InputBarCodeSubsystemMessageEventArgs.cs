using System;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>Штрихкод от подсистемы ввода штрихкодов (сканер).</summary>
    public delegate void InputBarCodeSubsystemMessageWasReceivedEventHandler(object sender, InputBarCodeSubsystemMessageEventArgs e);

    public class InputBarCodeSubsystemMessageEventArgs : EventArgs
    {
        private readonly string message;

        public InputBarCodeSubsystemMessageEventArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
        }
    }
}
