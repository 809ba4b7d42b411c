using System;

namespace Sybedor.FiscalPrinter
{
    /// <summary>
    /// A command that the fiscal printer answered with a failure; the response is kept.
    /// </summary>
    public class FiscalPrinterException : Exception
    {
        public FiscalPrinterException(string aMessage, FiscalPrinterResponse aResponse) : base(aMessage)
        {
            Response = aResponse;
        }

        public FiscalPrinterResponse Response { get; private set; }
    }
}
