/*
 * One comment line as the service receives it. Type and content have no ignore rule, so they are
 * written even when null. Every other field uses NullValueHandling.Ignore and appears in the
 * output only when the caller set it.
 */
namespace JalveVik.Dto
{
    class CommentDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("content")]
        public string Content { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("align", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Align { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("kind", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Kind { get; set; }

        /// <summary>
        /// Size, width and height are nullable bytes, so a set value is limited to 0–255, and null
        /// removes the key rather than sending zero.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("size", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte? Size { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("width", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte? Width { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("height", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public byte? Height { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dh", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Dh { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dw", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Dw { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("transient", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Transient { get; set; }
    }
}
