/*
 * Holds a discount record: an integer ID, a name and a percentage, all settable after
 * construction.
 */
namespace BUS_TICKETS
{
    public class DiscountsClass
    {
        public DiscountsClass(int aID, string aName, double aPercent)
        {
            ID = aID;
            Name = aName;
            Percent = aPercent;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public double Percent { get; set; }
    }
}
