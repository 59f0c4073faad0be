/*
 * Each public property reads and writes its own private string field directly, with no conversion
 * or checks.
 */
namespace ralveTro.Modal
{
    public class Uom
    {
        string id, name,rate, originalrate, ids, masterId;
        public string UnitId { get { return id; } set { id = value; } }
        /// <summary>
        /// BaseUnit is stored in the field called name.
        /// </summary>
        public string BaseUnit { get { return name; } set { name = value; } }
        public string Rate { get { return rate; } 
            set { rate = value; } }
        /// <summary>
        /// Rate and OriginalRate use separate fields, so setting one leaves the other unchanged.
        /// </summary>
        public string OriginalRate { get { return originalrate; } set { originalrate = value; } }

        public string Id { get { return ids; } set { ids = value; } }

        public string MasterId { get { return masterId; } set { masterId = value; } }
    }
}
