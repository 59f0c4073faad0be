/*
 * A list of CommonMenu entries with a Name; the constructor copies the given items into the list.
 */
using System.Collections.Generic;

namespace ralveTro.ViewModal
{
    public class MenuGroup : List<CommonMenu>
    {
        public string Name { get; private set; }

        public MenuGroup(string name, IEnumerable<CommonMenu> items) : base(items)
        {
            Name = name;
        }
    }
}
