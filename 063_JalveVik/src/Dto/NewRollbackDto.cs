/*
 * Rollback body: the cheque header plus the number of the target cheque, which as a uint is always
 * written.
 */
namespace JalveVik.Dto
{
    class NewRollbackDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("header")]
        public TokenChequeHeaderDto Header { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("target_num")]
        public uint TargetNum { get; set; }
    }
}
