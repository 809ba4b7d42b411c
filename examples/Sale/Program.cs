using System;
using System.IO.Ports;
using ECRs;

namespace Sale
{
    /// <summary>
    /// A fiscal sale on a DP-05B KL register: one item by text and price, one route by its PLU,
    /// paid in cash with change. The first argument is the register's serial port.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            SerialPort port = new SerialPort(args.Length > 0 ? args[0] : "COM1");
            port.ReadTimeout = 500;
            port.Open();
            try
            {
                DP05_B_KL ecr = new DP05_B_KL(port.BaseStream, Console.WriteLine);
                if (ecr.CommunicationStoped)
                    return;
                // Route 1 at 12.50, sold below by its PLU.
                ecr.SendCommand(0xFF, ecr.Encoding.GetString(new byte[] { 0x86 }) + "0;1;София - Пловдив;2;0;12.50;1;0;1;0;");

                ecr.OpenReceipt(DP05_B_KL.Receipts.Fiscal);
                ecr.SellItem("Багаж", 'Б', 300, 1000, DP05_B_KL.Adjustments.NoAdjustment, 0);
                ecr.SellItem(1, 1000, DP05_B_KL.Adjustments.NoAdjustment, 0);
                long residual;
                ecr.Total(DP05_B_KL.Payments.Cash, 2000, out residual);
                Console.WriteLine("Change: {0}.{1:00}", -residual / 100, -residual % 100);
                ecr.CloseReceipt();
                Console.WriteLine("Receipt closed: {0}", !ecr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            }
            finally
            {
                port.Close();
            }
        }
    }
}
