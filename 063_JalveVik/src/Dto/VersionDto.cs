/*
 * Version, kind and build, all kept as strings, so no numeric parsing or comparison happens on
 * deserialisation.
 */
using System;

namespace JalveVik.Dto
{
    class VersionDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("version")]
        public string Version { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("kind")]
        public string Kind { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("build")]
        public string Build { get; set; }

    }
}
