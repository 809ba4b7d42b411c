/*
 * Holds one route's fields as plain settable properties, set together by the constructor; nothing
 * here checks or converts them.
 */
namespace Common_BusTickets
{
    /// <summary>
    /// A bus route as it is written to the register: stations, price, barcode and departure time.
    /// </summary>
    public class RouteClass
    {
        /// <summary>
        /// Each argument is stored unchanged in its property, so SinglePrice keeps the double as
        /// given and UseTime and TimeToGo are kept side by side.
        /// </summary>
        public RouteClass(string aFromStation, string aToStation, int aID, double aSinglePrice, string aBarCode, byte aTypePrice, bool aUseTime, string aTimeToGo)
        {
            FromStation = aFromStation;
            ToStation = aToStation;
            ID = aID;
            SinglePrice = aSinglePrice;
            BarCode = aBarCode;
            TypePrice = aTypePrice;
            UseTime = aUseTime;
            TimeToGo = aTimeToGo;
        }

        public int ID { get; set; }
        public string FromStation { get; set; }
        public string ToStation { get; set; }
        public double SinglePrice { get; set; }
        public string BarCode { get; set; }
        public byte TypePrice { get; set; }
        public bool UseTime { get; set; }
        public string TimeToGo { get; set; }
    }
}
