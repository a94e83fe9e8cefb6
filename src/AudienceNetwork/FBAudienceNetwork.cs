using AOT;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>
    /// Getters are internal, so only this assembly reads what callers set.
    /// </summary>
    public sealed class RewardData
    {
        public string UserId { internal get; set; }
        public string Currency { internal get; set; }
    }
}

namespace AudienceNetwork
{
    /// <summary>
    /// Reports a fixed build string; no value is read at runtime.
    /// </summary>
    public class SdkVersion
    {
        /// <summary>
        /// The build number of the Audience Network SDK for Unity such as "4.8.1", "4.9.1",
        /// "4.9.1-variant.1" etc.
        /// </summary>
        public static string Build { get { return "4.99.3"; }}
    }
}
