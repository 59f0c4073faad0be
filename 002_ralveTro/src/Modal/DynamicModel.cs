/*
 * A string-keyed bag of values; Values is null until assigned.
 */
using System.Collections.Generic;

namespace ralveTro.Modal
{
    public class DynamicModel
    {
        public Dictionary<string, object> Values { get; set; }
    }
}
