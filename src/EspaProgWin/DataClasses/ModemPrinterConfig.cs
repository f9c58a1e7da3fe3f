/*
 * Holds six strings for modem setup and printer control. The constructor sets each one to empty,
 * so none is null before values are assigned, and each can be set on its own.
 */
namespace EspaProgWin.DataClasses
{
    public class ModemPrinterConfig
    {
        public string ModemInitSequence { get; set; }
        public string ModemDialPrefix { get; set; }
        public string PrinterControlAfterConnect { get; set; }
        public string PrinterControlBeforeMessage { get; set; }
        public string PrinterControlAfterMessage { get; set; }
        public string PrinterControlBeforeDisconnect { get; set; }

        public ModemPrinterConfig()
        {
            ModemInitSequence = ModemDialPrefix = PrinterControlAfterConnect = PrinterControlBeforeMessage = "";
            PrinterControlAfterMessage = PrinterControlBeforeDisconnect = "";
        }
    }
}
