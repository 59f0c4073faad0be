/*
 * Data holders for a subcategory and the reasons that can be selected under it. The visibility and
 * change flags are plain properties, and nothing here sets them.
 */
using System.Collections.Generic;

namespace ralveTro.Modal
{
    public class SubCategoryList
    {

        public int Id { get; set; }
        public string Name { get; set; }
        public int MasterId { get; set; }
        /// <summary>
        /// Stays null until a caller assigns it, because no list is created here.
        /// </summary>
        public List<SubCategoryReason> Reasons { get; set; }
        public bool IsVisible { get; set; }
        public bool IsChanged { get; set; }

    }

    public class SubCategoryReason
    {
        public bool IsSelected { get; set; }
        public string ReasonName { get; set; }
        public int Id { get; set; }
        public int CatId { get; set; }
        public int ReasonId { get; set; }

    }
}
