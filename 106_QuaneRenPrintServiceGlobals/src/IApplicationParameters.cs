/*
 * Contract for application settings, namely a channel port, a task expiration period and a
 * read-only culture, changed between BeginEdit and EndEdit or CancelEdit.
 */
using System;
using System.Runtime.Remoting;
using System.Globalization;

namespace QuaneRen.PrintService.Globals
{
    public interface IApplicationParameters
    {
        void BeginEdit();

        void EndEdit();

        void CancelEdit();

        int RemoteObjectChannelPort
        { get; set; }

		TimeSpan TaskExpirationPeriod
		{ get; set; }

        CultureInfo CultureInfo
        { get;}
    }
}
