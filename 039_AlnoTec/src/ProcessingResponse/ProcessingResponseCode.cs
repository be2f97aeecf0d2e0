/*
 * Turns a host reply into a ResponseCode. It finds the first constructed Response object among the
 * top-level TLV objects and maps its Status text onto the outcome flags. It then copies the host
 * code, host text, auth code, receipt number, PAN, receipt text and amount into the result. When a
 * sum is given, the reply's amount must equal it for MatchTags to be set. Without a Status tag the
 * result is returned early, with only NotDefined, NotIncrement, Amount and MatchTags set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlnoTec.Builders;
using AlnoTec.TLVDecoding;

namespace AlnoTec.ProcessingResponse
{
    /// <summary>
    /// Reads the host's reply (the constructed object MessageTags.Response) into a ResponseCode.
    /// </summary>
    internal static class ProcessingResponseCode
    {
        /// <summary>
        /// The receipt text is decoded with code page 1251, while every other tag value goes
        /// through Text and is read as ASCII.
        /// </summary>
        private static readonly Encoding CheckEncoding = Encoding.GetEncoding(1251);

        /// <summary>Разбор ответа без проверки суммы</summary>
        internal static ResponseCode ProcessingResponse(byte[] message)
        {
            return ProcessingResponse(message, null);
        }

        /// <summary>Разбор ответа; сумма ответа сверяется с summ</summary>
        internal static ResponseCode ProcessingResponse(byte[] message, int summ)
        {
            return ProcessingResponse(message, (int?)summ);
        }

        private static ResponseCode ProcessingResponse(byte[] message, int? summ)
        {
            // Amount -1 means no usable amount was found. MatchTags starts true when there is no
            // sum to compare, so the unchecked overload never reports a mismatch.
            ResponseCode responseCode = new ResponseCode { Amount = -1, MatchTags = !summ.HasValue };

            TlvDataObject response = null;
            if (message != null && message.Length > 0)
            {
                List<TlvDataObject> objects = TlvDataObject.Parse(message, 0, message.Length);
                foreach (TlvDataObject tlv in objects)
                {
                    // Only a constructed object with the Response tag counts; a primitive object
                    // with that tag is skipped, and after the first match the search stops.
                    if (tlv.Tag == MessageTags.Response && tlv.DataObjectType == TlvDataObjectType.ContructedDataObject)
                    {
                        response = tlv;
                        break;
                    }
                }
            }

            // status is null both when no Response object was found and when it has no Status tag,
            // so one check covers both.
            string status = response == null ? null : Text(response, MessageTags.Status);
            if (status == null)
            {
                // No reply or no status in it: the outcome is unknown.
                responseCode.NotDefined = true;
                responseCode.NotIncrement = true;
                return responseCode;
            }

            // Status "1" leaves every outcome flag false. Any value outside "0", "1", "3" and "4"
            // sets NotDefined, yet the fields below are still read.
            switch (status)
            {
                case "0":
                    responseCode.Approved = true;
                    break;
                case "1":
                    break;
                case "3":
                    responseCode.ToAutoCancel = true;
                    break;
                case "4":
                    responseCode.ToNextOperation = true;
                    break;
                default:
                    responseCode.NotDefined = true;
                    break;
            }

            responseCode.B9Code = Text(response, MessageTags.HostCode) ?? string.Empty;
            responseCode.VisualHostResponse = Text(response, MessageTags.HostText) ?? string.Empty;
            responseCode.ACode = Text(response, MessageTags.AuthCode) ?? string.Empty;
            // Unlike the fields around it, RCode stays null when its tag is absent, and the
            // NotIncrement test below depends on that.
            responseCode.RCode = Text(response, MessageTags.EcrRecNumber);
            responseCode.Pan = Text(response, MessageTags.Pan) ?? string.Empty;
            // A reply without the receipt number has not used it up.
            responseCode.NotIncrement = string.IsNullOrEmpty(responseCode.RCode);

            TlvDataObject check = response.Find(MessageTags.Check);
            if (check != null)
                responseCode.Check = CheckEncoding.GetString(check.Value);

            string amount = Text(response, MessageTags.Amount);
            int value;
            // Amount stays -1 when the tag is missing or not an integer: "1500" gives 1500, while
            // "15.00" or "12a" leaves -1.
            if (amount != null && int.TryParse(amount, out value))
                responseCode.Amount = value;

            // Example: with summ 500, a reply amount "500" sets MatchTags true; a missing amount
            // leaves -1, and -1 != 500 makes it false.
            if (summ.HasValue)
                responseCode.MatchTags = responseCode.Amount == summ.Value;

            return responseCode;
        }

        /// <summary>
        /// Returns null when the tag is absent, so callers can tell a missing tag from an empty
        /// value; it only looks inside parent.
        /// </summary>
        private static string Text(TlvDataObject parent, int tag)
        {
            TlvDataObject tlv = parent.Find(tag);
            return tlv == null ? null : Encoding.ASCII.GetString(tlv.Value);
        }
    }
}
