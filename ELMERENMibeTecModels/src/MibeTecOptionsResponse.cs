/*
 * Cacheable list of options, each tying a MibeTecButton value to a name, a description and
 * separate page description text.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public class MibeTecOptionsResponse : CacheableResponseBase
    {
        public List<MibeTecOption> Options { get; set; }
    }

    public class MibeTecOption
    {
        public MibeTecButton Button { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String PageDescription { get; set; }
    }
}
