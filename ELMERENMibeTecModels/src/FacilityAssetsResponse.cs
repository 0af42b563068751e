/*
 * Cacheable asset version plus zipped asset bytes, which default to an empty array.
 */
using System;

namespace ELMEREN.MibeTec.Models
{
    public class FacilityAssetsResponse : CacheableResponseBase
    {
        public Int32 AssetVersion { get; set; }
        public Byte[] ZipFile { get; set; } = new Byte[0];
    }
}
