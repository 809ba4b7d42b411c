/*
 * Holds one station name, given at construction and settable later.
 */
namespace BUS_TICKETS
{
    public class StationClass
    {
        public StationClass(string aStation)
        {
            Station = aStation;
        }

        public string Station { get; set; }
    }
}
