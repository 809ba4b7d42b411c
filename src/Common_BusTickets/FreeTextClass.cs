using System.Collections.Generic;

namespace Common_BusTickets
{
    public delegate void FreeTextReaded(List<FreeTextClass> aList);

    /// <summary>
    /// One line of the receipt header with its line number.
    /// </summary>
    public class FreeTextClass
    {
        public FreeTextClass(int aLine, string aText)
        {
            Line = aLine;
            Text = aText;
        }

        public int Line { get; set; }
        public string Text { get; set; }
    }
}
