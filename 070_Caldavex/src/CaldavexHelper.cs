using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caldavex
{
    public class CaldavexHelper
    {
        public static string GiftCardServiceId = "GiftCard";
        public static string ClientRegistrationByPhoneServiceId = "ClientRegistrationByPhone";

        public static string GiftCardMaskPrefix = "G";
        public static string PhoneMaskPrefix = "P";
        public static string DiscountCardMaskPrefix = "D";
        public static string CouponMaskPrefix = "C";


        /// <summary>
        /// The Guid fields are keys into Receipt.ReceiptEnvironment; this file reads the cashier
        /// message lists and the three Money amounts through them.
        /// </summary>
        public static Guid CaldavexPurchaseIdKey = new Guid("{61402BE6-9409-48FF-A83D-DBEE517F614C}");
        public static Guid CaldavexCoupons = new Guid("{598C3C12-42E4-4531-BA1A-9F68362B6930}");
        public static Guid CaldavexBonusPayment = new Guid("{8F6D3D91-701F-43F8-B016-D798BDBC696C}");
        public static Guid CaldavexGiftCardPayment = new Guid("{0ED5AF1A-89B6-4A49-8D0E-505E285E5841}");
        public static Guid CaldavexIsConfirm = new Guid("{C30927F4-1E77-4DBF-9CFB-190EB1CBF38A}");
        public static Guid CaldavexIsDiscount = new Guid("{C2EDE4E0-8E9A-4E53-BD80-48444E08A955}");
        public static Guid CaldavexCashierMessages = new Guid("{9E7534E8-F254-43F7-84E5-4161C8E9E904}");
        public static Guid CaldavexCashierSystemMessages = new Guid("{D4C64620-72D6-4255-BB54-836786CAB9E4}");
        public static Guid CaldavexClientMessages = new Guid("{A0A6B29B-FE8A-4132-A0C3-8FC6FDC710B1}");

        public static Guid CaldavexBalance = new Guid("{C73D3269-8CA3-4B07-818B-589132B5283F}");
        public static Guid CaldavexAvailableBonusAmount = new Guid("{44FF8248-9637-4D8E-9853-E6851E02B6EE}");
        public static Guid CaldavexAvailableAmount = new Guid("{DC0AF893-D247-4252-ADE9-7FA48BB1D735}");

        /// <summary>
        /// A null receipt gives an empty dictionary. Otherwise SRecNum and ReceiptCode are always
        /// added, card code and client name only when they are non-empty, and each amount only when
        /// it is present in the environment, where it must be a Money value.
        /// </summary>
        private static Dictionary<string, string> GetMaskTags(Receipt receipt)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (receipt != null)
            {
                result.Add("SRecNum", receipt.SystemNumber.ToString());
                result.Add("ReceiptCode", receipt.ReceiptBarcode);
                if (!string.IsNullOrEmpty(receipt?.ReceiptDiscount?.Client?.CardCode))
                {
                    result.Add("CardCode", receipt?.ReceiptDiscount?.Client?.CardCode);
                }
                if (!string.IsNullOrEmpty(receipt?.ReceiptDiscount?.Client?.ClientName))
                {
                    result.Add("CltName", receipt?.ReceiptDiscount?.Client?.ClientName);
                }
                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexBalance))
                {
                    result.Add("Balance", ((QuaneRen.Globals.Units.Money)receipt.ReceiptEnvironment[CaldavexBalance]).ToString());
                }
                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexAvailableBonusAmount))
                {
                    result.Add("AvailableBonusAmount", ((QuaneRen.Globals.Units.Money)receipt.ReceiptEnvironment[CaldavexAvailableBonusAmount]).ToString());
                }
                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexAvailableAmount))
                {
                    result.Add("AvailableAmount", ((QuaneRen.Globals.Units.Money)receipt.ReceiptEnvironment[CaldavexAvailableAmount]).ToString());
                }
            }
            return result;
        }

        public static List<QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo> GetMessages(string text, Receipt receipt)
        {
           
            Dictionary<string, string> maskTags = GetMaskTags(receipt);

            List<QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo> result = new List<QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo>();
            
            if (!string.IsNullOrEmpty(text))
            {
                for (int indMaskStart = text.IndexOf("<mask"), indMaskEnd = text.IndexOf("</mask>"); indMaskStart >= 0 && indMaskEnd >= 0 && indMaskEnd > indMaskStart; indMaskStart = text.IndexOf("<mask"), indMaskEnd = text.IndexOf("</mask>"))
                {
                    int maskBlockLength = indMaskEnd - indMaskStart + 7;
                    string preparedText = text.Substring(indMaskStart, maskBlockLength);
                    result.Add(new QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo(preparedText, maskTags));
                    text = text.Remove(indMaskStart, maskBlockLength);
                    // Drops one newline right after the removed block, so "\nB" becomes "B" and
                    // yields no empty line.
                    if (text.Length > indMaskStart && text[indMaskStart] == '\n')
                        text = text.Remove(indMaskStart, 1);
                }
                
                if (!string.IsNullOrEmpty(text))
                // если остался текст без обертки, то собираем его в одну строку
                {
                    // Longer separators come first, so "</str>\r\n" is consumed whole rather than
                    // leaving a stray line break; empty pieces are dropped.
                    List<string> strPack = new List<string>(text.Split(new string[] { "</str>\n\r", "</str>\r\n", "</str>\r", "</str>\n", "</str>", "\n\r", "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries));
                    if (strPack.Count > 0)
                    {
                        string preparedText = "<mask>";
                        foreach (var value in strPack)
                        {
                            if (value.Contains("<str"))
                                preparedText += value + "</str>";
                            else
                                preparedText += "<str>" + value + "</str>";
                        }
                        preparedText += "</mask>";
                        result.Add(new QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo(preparedText, maskTags));
                    }
                }
            }
            
            
            return result;
        }
    }
}
