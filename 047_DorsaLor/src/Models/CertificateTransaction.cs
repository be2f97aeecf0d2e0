/*
 * One certificate operation, as stored locally and as uploaded to the remote service. JSON names
 * come from the attributes, and the ignored properties never leave the process.
 */
using System;
using DorsaLor.Enums;
using Newtonsoft.Json;

namespace DorsaLor.Models
{
    [Serializable]
    internal class CertificateTransaction
    {
        [JsonProperty("system_uuid")]
        public Guid SystemId { get; set; }

        [JsonProperty("type")]
        public CertificateTransactionType Type { get; set; }

        [JsonProperty("parent_system_uuid")]
        public Guid? ParentSystemId { get; set; }

        [JsonProperty("cert_number")]
        public string CertNumber { get; set; }

        [JsonProperty("receipt_num")]
        public string ReceiptNum { get; set; }

        [JsonIgnore]
        public int ReceiptSysNum { get; set; }

        [JsonProperty("store_id")]
        public long StoreId { get; set; }

        [JsonIgnore]
        public int CashDeskId { get; set; }

        /// <summary>
        /// The cash desk is sent as a string under pos_device_id, so CashDeskId 7 is written as
        /// "7".
        /// </summary>
        [JsonProperty("pos_device_id")]
        public string PosDeviceId
        {
            get => CashDeskId.ToString();
            set
            {
                int parsedValue;
                // Input that does not parse as an int, such as "A1" or null, leaves CashDeskId
                // unchanged instead of throwing.
                if (int.TryParse(value, out parsedValue))
                    CashDeskId = parsedValue;
            }
        }

        [JsonProperty("shift_id")]
        public int ShiftId { get; set; }

        [JsonProperty("sale_time")]
        public DateTime SaleTime { get; set; }

        [JsonIgnore]
        public bool SyncState { get; set; }
    }
}
