/*
 * Opens the port, checks that the register answers, and sends one command that turns discounts on
 * or off. It then writes each discount's ID, name and percentage in list order. Every reply has to
 * start with "D". A failed send or any other reply is passed to RaiseTOExcept, or thrown when no
 * callback is set, and the run ends there. Once the communication check begins, the finally block
 * closes the port on every exit, including early returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SmallProgress;
using System.IO.Ports;
using ECRs;
using Sybedor.FiscalPrinter;
using Common_BusTickets;

namespace BUS_TICKETS
{
    class WriteDiscounts : SmallProgressThread
    {

        private List<DiscountsClass> mDiscounts;
        private SerialPort mSerialPort;
        /// <summary>
        /// Selects whether 1 or 0 is sent as the flag in the enable/disable command.
        /// </summary>
        private bool mAllowDiscounts = false;

        /// <summary>
        /// Error callback. When it is null, errors are thrown as Exception instead of being
        /// reported.
        /// </summary>
        public RaiseException RaiseTOExcept = null;

        public WriteDiscounts(SerialPort aSerialPort, List<DiscountsClass> aDiscounts, bool aAllowDiscounts)
        {
            mDiscounts = aDiscounts;
            mSerialPort = aSerialPort;
            mAllowDiscounts = aAllowDiscounts;
        }

        public override void DoWork()
        {
            try
            {
                if (mSerialPort.IsOpen == false)
                {
                    mSerialPort.Open();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                if (RaiseTOExcept != null)
                {
                    RaiseTOExcept(ex.Message);
                    return;
                }
                else
                    throw new Exception(ex.Message);
                
            }
            catch (Exception ex)
            {
                if (RaiseTOExcept != null)
                {
                    RaiseTOExcept(ex.Message);
                    return;
                }
                else
                    throw new Exception(ex.Message);
                
            }
            // The finally below closes the port on every path out of this block. An open failure
            // above returns before reaching it.
            try
            {
                PrintMessage("Проверка за комуникация...");
                DP05_B_KL ECR = new DP05_B_KL(mSerialPort.BaseStream, RaiseTOExcept);
                if (ECR.CommunicationStoped)
                    return;
                string command = string.Empty;
                string response = string.Empty;
                if (mAllowDiscounts == true)
                {
                    // Both branches build the same command and differ only in the flag value, 1 to
                    // allow discounts and 0 to forbid them.
                    command = String.Format("{0}1;1;;;;;;;;;;;{1};;;;;;;",ECR.Encoding.GetString(new byte[] { 134 }), 1);
                    PrintMessage("Разрешаване на отстъпките");
                }
                else
                {
                    command = String.Format("{0}1;1;;;;;;;;;;;{1};;;;;;;",ECR.Encoding.GetString(new byte[] { 134 }), 0);
                    PrintMessage("Забраняване на отстъпките");
                }
                try
                {
                    response = ECR.SendCommand(0xFF, command);
                }
                catch (Exception ex)
                {
                    if (RaiseTOExcept != null)
                    {
                        RaiseTOExcept(ex.Message);
                        ECR.CommunicationStoped = true;
                        return;
                    }
                    else
                        throw new Exception(ex.Message);
                    
                }
                // Setting CommunicationStoped and returning only run when a callback is set.
                // Without a callback, the throw leaves first.
                if (!response.StartsWith("D"))
                {
                    if (RaiseTOExcept != null)
                        RaiseTOExcept(String.Format( "Грешка: {0}", response));
                    else
                        throw new Exception(String.Format( "Грешка: {0}", response));
                    ECR.CommunicationStoped = true;
                    return;
                }
                
                // Discounts are written one at a time. The first failure stops the loop, and
                // discounts already sent stay written in the register.
                foreach (var discount in mDiscounts)
                {
                    PrintMessage(String.Format("Запис на отстъпка: {0}",discount.Name));
                    // The percentage is formatted with two decimals, and any comma becomes a dot
                    // so the decimal separator does not depend on culture. For example, 12.5 gives
                    // "12,50" under a comma culture, which becomes "12.50".
                    command = String.Format("{0}4;{1};{2};{3};",ECR.Encoding.GetString(new byte[] { 134 }), discount.ID, discount.Name, discount.Percent.ToString("0.00").Replace(",", "."));
                    
                    try
                    {
                        response = ECR.SendCommand(0xFF, command);
                    }
                    catch (Exception ex)
                    {
                        if (RaiseTOExcept != null)
                        {
                            RaiseTOExcept(ex.Message);
                            ECR.CommunicationStoped = true;
                            return;
                        }
                        else
                            throw new Exception(ex.Message); 
                    }
                    if (!response.StartsWith("D"))
                    {
                        if (RaiseTOExcept != null)
                            RaiseTOExcept(String.Format("Грешка: {0}", response));
                        else
                            throw new Exception(String.Format("Грешка: {0}", response));
                        ECR.CommunicationStoped = true;
                        return;
                    }
                }
                
            }
            finally
            {
                // Closing here also happens after CommunicationStoped is set and the method
                // returns early.
                mSerialPort.Close();
            }
            return;
        }
    }
}
