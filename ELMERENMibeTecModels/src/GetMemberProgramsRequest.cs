/*
 * Cacheable member-programs request keyed by the base HashObject alone.
 */
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class GetMemberProgramsRequest : CacheableRequestBase
    {
    }
}
