/*
 * Upload result: the synchronizer counts ids in Saved or Duplicates as synced and logs each Errors
 * entry.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorsaLor.Models
{
    public class SyncTransactionsResponse
    {
        [JsonProperty("savedUids")]
        public List<Guid> Saved { get; set; }

        [JsonProperty("duplicates")]
        public List<Guid> Duplicates { get; set; }

        [JsonProperty("errors")]
        public Dictionary<Guid, string> Errors { get; set; }
    }
}
