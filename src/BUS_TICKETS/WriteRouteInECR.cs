/*
 * Turns route strings into RouteClass objects at construction. DoWork then opens the port, checks
 * communication and sends settings commands in order: auto-total and print sector, baggage-receipt
 * printing, the current date and time when SetDateTime is true, and the date-in-registration flag.
 * After that it writes every route as an item record. The properties have to be set before DoWork
 * runs. The send paths call raiseExcept without a null check, so it needs to be assigned. The port
 * is closed when the communication check fails and in the finally block after it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

using Sybedor.FiscalPrinter;

using SmallProgress;

using ECRs;

using Common_BusTickets;

namespace BUS_TICKETS
{
    public class WriteRouteInECR:SmallProgressThread
    {
        /// <summary>
        /// Checked for null only when opening the port. Every later error path calls it directly.
        /// </summary>
        public Sybedor.FiscalPrinter.RaiseException raiseExcept;

        SerialPort serialPort = null;

        List<RouteClass> routes;

        /// <summary>
        /// The default 'Б' maps to VAT group 2 through getVatNumByVatChar.
        /// </summary>
        char vatRate='Б';

        byte printSector=0;

        /// <summary>
        /// Sent as the flag in the baggage-receipt command.
        /// </summary>
        byte printBaggageReceipt=0;

        /// <summary>
        /// Sent together with printSector in the first settings command.
        /// </summary>
        byte autoTotal = 0;

        public WriteRouteInECR(SerialPort aSerialPort, List<String> aRoutes)
        {
            serialPort = aSerialPort;
            SetRoutes(aRoutes);
        }

        /// <summary>
        /// Each string is split on ';'. Index 0 is parsed as an int, 1 and 2 are the from and to
        /// stations, 3 is a double, 5 a byte, 6 a bool, and 4 and 7 are taken as text. Fields after
        /// index 7 are ignored. Fewer fields or unparsable values throw from the constructor.
        /// Double.Parse uses the current culture.
        /// </summary>
        private void SetRoutes(List<String>aListRoute)
        {
            routes = new List<RouteClass>();
            foreach (string r in aListRoute)
            {
                string[] strRoute= r.Split(';');
                routes.Add(new RouteClass(strRoute[1], strRoute[2], Int32.Parse(strRoute[0]), Double.Parse(strRoute[3]), strRoute[4],Byte.Parse(strRoute[5]), Boolean.Parse(strRoute[6]),strRoute[7]));
            }
        }

        public char VATRate
        {
            set { vatRate = value; }
            get { return vatRate; }
        }

        public bool SetDateTime { get; set; }

        public bool DateInRegMode { get; set; }

        public byte PrintSector
        {
            set { printSector = value; }
            get { return printSector; }
        }

        public byte PrintBaggageReceipt
        {
            set { printBaggageReceipt = value; }
            get { return printBaggageReceipt; }
        }

        public byte AutoTotal
        {
            set { autoTotal = value; }
            get { return autoTotal; }
        }

        /// <summary>
        /// Gives two decimals with a dot separator. For example, 7.5 becomes "7,50" in a comma
        /// culture and then "7.50".
        /// </summary>
        private string doubeToString(double aValue)
        { 
            string s=aValue.ToString("0.00");
            s = s.Replace(",", ".");
            return s; 
        }
        
        public override void DoWork()
        {
            string response="";
            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                if (raiseExcept != null)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                else
                    throw new Exception(ex.Message);
            }
            PrintMessage("Проверка за комуникация...");
            DP05_B_KL ECR = new DP05_B_KL(serialPort.BaseStream,raiseExcept);
            // When communication fails at construction, the port is closed and the method returns
            // without reporting anything here.
            if (ECR.CommunicationStoped == true)
            {
                serialPort.Close();
                return;
            }
            try
            {
                //Слага сектора
                string command = String.Format("{0}1;1;;;{1};;;;;;;;;{2};;;;;;", ECR.Encoding.GetString(new byte[] { 134 }), autoTotal, printSector);
                PrintMessage("Запис на данните за сектор");
                try
                {
                    response = ECR.SendCommand(0xFF, command);
                }
                catch (Exception ex)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                if (!response.StartsWith("D"))
                    raiseExcept(String.Format("Грешка: {0}", response));

                //Слага печат на багажна бележка:
                command = String.Format("{0}5;1;;;;;;;;;{1};;", ECR.Encoding.GetString(new byte[] { 134 }), printBaggageReceipt);
               
                try
                {
                    response = ECR.SendCommand(0xFF, command);
                }
                catch (Exception ex)
                {
                    raiseExcept(ex.Message);
                    return;
                }

                if (!response.StartsWith("D"))
                {
                    raiseExcept(String.Format("Грешка: {0}", response));
                    return;
                }
                
                //Слага датата и часа
                if (SetDateTime == true)
                {
                    // Command 0x3D takes the local time as two-digit day, month and year followed
                    // by hours and minutes. Unlike the 0xFF commands, success here is an empty
                    // reply after trimming.
                    string dt = DateTime.Now.ToString("dd-MM-yy HH:mm");
                    try
                    {
                        response = ECR.SendCommand(0x3D, dt);
                    }
                    catch (Exception ex)
                    {
                        raiseExcept(ex.Message);
                        return;
                    }
                    if (response.Trim() != String.Empty)
                    {
                        raiseExcept(String.Format("Грешка: {0}", response));
                        return;
                    }
                }

                //Прилага датата на маршрута(реда):
                string dtreg = string.Empty;
                // The two branches differ only in the flag, 1 when DateInRegMode is true and 0
                // otherwise.
                if (DateInRegMode == true)
                {
                dtreg = String.Format("{0}24;1;;{1};;;", ECR.Encoding.GetString(new byte[] { 134 }), 1);
                }
                else
                {
                dtreg = String.Format("{0}24;1;;{1};;;", ECR.Encoding.GetString(new byte[] { 134 }), 0);
                }
                try
                {
                    response = ECR.SendCommand(0xFF, dtreg);
                }
                catch (Exception ex)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                if (!response.StartsWith("D"))
                {
                    raiseExcept(String.Format("Грешка: {0}", response));
                    return;
                }

                //Реда:
                command = string.Empty;
                foreach (RouteClass route in routes)
                {
                    var strRoute = String.Format("{0} - {1}", route.FromStation, route.ToStation);
                    PrintMessage(String.Format("Запис на маршрут {0}", strRoute));
                    var strPrice = doubeToString(route.SinglePrice);
                    // A blank barcode is replaced with "0" on the route object itself, so the
                    // routes list is changed as well.
                    if (route.BarCode.Trim() == "")
                        route.BarCode = "0";
                    // With UseTime set, TimeToGo.Remove(2,1) drops the third character and the
                    // result is appended directly after the final "1". For example, "08:30"
                    // becomes "0830", and the command ends in "0;1;10830;". Without UseTime the
                    // command ends in "0;1;0;".
                    if (route.UseTime == true)
                    {
                        command = String.Format("{0}0;{1};{2};{3};{4};{5};{6};0;1;1{7};",ECR.Encoding.GetString(new byte[] { 134 }), route.ID, strRoute, getVatNumByVatChar(vatRate), route.BarCode, strPrice,route.TypePrice, route.TimeToGo.Remove(2,1));
                    }
                    else
                    {
                        command = String.Format("{0}0;{1};{2};{3};{4};{5};{6};0;1;0;", ECR.Encoding.GetString(new byte[] { 134 }), route.ID, strRoute, getVatNumByVatChar(vatRate), route.BarCode, strPrice,route.TypePrice);
                    }
                    try
                    {
                        response = ECR.SendCommand(0xFF, command);
                        // An "E" reply is turned into an exception so the one catch reports it.
                        // The break skips the remaining routes, and finally still closes the port.
                        if (response.StartsWith("E"))
                            throw new Exception("Error: "+response);
                    }
                    catch (Exception ex)
                    {
                        raiseExcept(ex.Message);
                        break;
                    }
                }
            }
            finally
            {
                serialPort.Close();
            }
        }

        /// <summary>
        /// Maps the Cyrillic letters А to З onto VAT groups 1 to 8. Any other character falls back
        /// to 2, the same group as 'Б'.
        /// </summary>
        byte getVatNumByVatChar(char aVAT)
        {
            switch (aVAT)
            {
                case 'А':
                    return 1;
                case 'Б':
                    return 2;
                case 'В':
                    return 3;
                case 'Г':
                    return 4;
                case 'Д':
                    return 5;
                case 'Е':
                    return 6;
                case 'Ж':
                    return 7;
                case 'З':
                    return 8;
                default:
                    return 2;
            }
        }
    }
}
