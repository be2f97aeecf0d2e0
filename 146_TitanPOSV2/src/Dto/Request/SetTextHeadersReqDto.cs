/*
 * Sends three strings whose wire keys differ from the property names: CustomOrganizationName,
 * DefaultHeader and DefaultFooter. Null values are still written.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class SetTextHeadersReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "CustomOrganizationName")]
        public string OrganizationName { get; set; }

        [JsonProperty(PropertyName = "DefaultHeader")]
        public string Header { get; set; }

        [JsonProperty(PropertyName = "DefaultFooter")]
        public string Footer { get; set; }
    }
}
