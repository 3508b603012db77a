/*
 * Data contract carrying the embed query string and dashboard server API URL; both members are
 * marked for serialization.
 */
using System.Runtime.Serialization;

namespace Engage.Core.Web.Dashboard.Shared.Models
{
    [DataContract]
    public class EmbedClass
    {
        [DataMember]
        public string? embedQuerString { get; set; }
        [DataMember]
        public string? dashboardServerApiUrl { get; set; }
    }
}
