/*
 * Deletes every route stored in the ECR on a serial port, as a SmallProgressThread job that
 * reports each step to the progress form. DoWork opens the port if needed, checks the link through
 * DP05_B_KL, then sends command 0x6b with data "DA" and closes the port. Failures go to the
 * raiseExcept callback when one is set; otherwise they are thrown as plain exceptions carrying the
 * message.
 */
using System;
using System.IO.Ports;

using Sybedor.FiscalPrinter;
using SmallProgress;
using ECRs;

namespace BUS_TICKETS
{
    class DeleteRoutesInECR : SmallProgressThread
    {
        private SerialPort mSerialPort;
        /// <summary>
        /// Optional error callback; when it is null, every failure in DoWork becomes a thrown
        /// exception instead of a reported message.
        /// </summary>
        public RaiseException raiseExcept;

        public DeleteRoutesInECR(SerialPort aSerialPort)
        {
            mSerialPort = aSerialPort;
        }

        public override void DoWork()
        {
            try
            {
                // A port already opened elsewhere is reused rather than opened a second time.
                if (!mSerialPort.IsOpen)
                {
                    mSerialPort.Open();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // With a callback set, the error is reported and the job ends without talking to
                // the device.
                if (raiseExcept != null)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                else
                {
                    throw new Exception(ex.Message);
                }
            }
            catch (Exception ex)
            {
                if (raiseExcept != null)
                {
                    raiseExcept(ex.Message);
                    return;
                }
                else
                {
                    throw new Exception(ex.Message);
                }
            }
            PrintMessage("Проверка за комуникация...");
            DP05_B_KL DP05_B = new DP05_B_KL(mSerialPort.BaseStream, raiseExcept);
            // The port is closed here because this early return happens before the try/finally
            // below.
            if (DP05_B.CommunicationStoped)
            {
                mSerialPort.Close();
                return;
            }
            try
            {
                PrintMessage("Изтриване на всички маршрути...");
                String str = DP05_B.SendCommand(0x6b, "DA");
                // Any non-blank reply is treated as error text; an empty or all-space reply means
                // the routes were deleted.
                if (str.Trim() != "")
                {
                    if (raiseExcept != null)
                        raiseExcept(String.Format("Грешка: {0}", str));
                    else
                        throw new Exception(String.Format("Грешка: {0}", str));
                    return;
                }
            }
            finally
            {
                // Runs whether the command succeeds, reports an error or throws.
                mSerialPort.Close();
            }
        }
    }
}
