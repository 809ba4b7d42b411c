using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using ECRs;
using Sybedor.FiscalPrinter;

using Common_BusTickets;
using SmallProgress;



namespace BUS_TICKETS
{
    class ReadFreeText : SmallProgressThread
    {
        private SerialPort mSerialPort;
        /// <summary>
        /// DoWork fills this list and hands the whole list to freeTextReaded; nothing clears it.
        /// </summary>
        private List<FreeTextClass> mList = new List<FreeTextClass>();
        
        public FreeTextReaded freeTextReaded = null;

        public RaiseException raiseExcept = null;

        public ReadFreeText(SerialPort aSerialPort)
        {
            mSerialPort = aSerialPort;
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
                if (raiseExcept != null)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                else
                    throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                if (raiseExcept != null)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                else
                    throw new Exception(ex.Message);
            }

            string response=string.Empty;

            // If the register object reports stopped communication at construction, the work ends
            // before any command is sent.
            DP05_B_KL ECR = new DP05_B_KL(mSerialPort.BaseStream,raiseExcept);
            if (ECR.CommunicationStoped)
                return;

            // i starts at 1 and the loop exits once it reaches 11, so exactly ten lines are
            // requested.
            byte i = 1;
            do
            {
                PrintMessage(String.Format("Read line {0}", i));
                // The command is the byte 132 decoded with the register's encoding, then "21;",
                // then the line number and a ';'.
                string strTmp=String.Format("{0}21;{1};",ECR.Encoding.GetString(new byte[] { 132 }), i);
                response = ECR.SendCommand(0xFF, strTmp);
                if (ECR.CommunicationStoped)
                    return;
                // A reply starting with "E" is skipped, so that line is absent from the list.
                // Otherwise the reply is split on ';' and the text is the field at index 2.
                if (!response.StartsWith("E"))
                {
                    string[] tmp = response.Split(';');
                    mList.Add(new FreeTextClass(i, tmp[2]));
                }
                i++;
            } while (i != 11);

            if (freeTextReaded != null)
            {
                freeTextReaded(mList);
            }
            return;
        }
    }
}
