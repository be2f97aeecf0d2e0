/*
 * Declares two dual COM interfaces that BankTerminal and IntegralDiscount cast an ESB.AcsCard
 * instance to. One looks up a card's payment group. The other locks an amount, which yields a
 * payment id that MakePayment then completes. Each method returns success and fills error
 * otherwise.
 */
using System;
using System.Runtime.InteropServices;

namespace Garnetia.CP.EsbClient
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("3D033FFB-5894-4149-8CF9-FFB1676B2365")]
    public interface IAcsCardInfo : IDisposable
    {
        [DispId(1610743809)]
        bool GetPaymentGroup(string cardId, out long groupId, out string error);   
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("59b72d09-03f5-4fc9-ae11-8eaee194c8a9")]
    public interface IAcsCardPay : IDisposable
    {
        [DispId(1610743809)]
        bool LockZ(string cardId, double amount, out string paymentId, out string error);

        [DispId(1610743810)]
        bool LockCert(string cardId, double amount, out string paymentId, out string error);

        [DispId(1610743811)]
        bool MakePayment(string cardId, string id, out string info, out string error);
    }
}
