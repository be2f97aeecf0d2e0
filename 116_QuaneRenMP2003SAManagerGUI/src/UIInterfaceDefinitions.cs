/*
 * Declares shared UI delegate types and the event contract for input subsystems that report
 * through InfoEventHandler.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI
{
    public delegate void GetValueEventHandler(object sender, GetValueEventArgs e);

    /// <summary>
    /// Interface of input subsystem press events
    /// </summary>
    public interface InputSubSistemEvents
    {
        /// <summary>
        /// There is one event per input source, and all three share InfoEventHandler.
        /// </summary>
        event InfoEventHandler BarcCodeSubSystemGotMessage;
        event InfoEventHandler DCardCodeSubSystemGotMessage;
        event InfoEventHandler AutorizationSubSystemGotMessage;
    }

    public delegate void PaintRowEventHandler(object sender, PaintRowEventArgs e);
}
