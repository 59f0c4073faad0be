/*
 * One menu entry; a selection copies its Title into GeneralUrls.GetSelectedItem.
 */
namespace ralveTro.ViewModal
{
    public class CommonMenu
    {
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
