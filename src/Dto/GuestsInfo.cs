/*
 * Guest count for JSON; splitBetweenPersons is false unless the caller passes true.
 */
using Newtonsoft.Json;

namespace LormeDor.ObveNix.Dto
{
    public class GuestsInfo
    {
        public GuestsInfo(int count, bool splitBetweenPersons = false)
        {
            this.Count = count;
            this.SplitBetweenPersons = splitBetweenPersons;
        }

        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("splitBetweenPersons")]
        public bool SplitBetweenPersons { get; set; }
    }
}
