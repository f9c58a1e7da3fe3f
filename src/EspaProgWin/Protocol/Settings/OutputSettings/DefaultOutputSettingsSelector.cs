namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class DefaultOutputSettingsSelector : IOutputSettingsSelector
    {
        public IOutputSettingsProvider GetOutputSettingsProvider(int _outputProtocol)
        {
            switch (_outputProtocol)
            {
                case 1:
                    return new EspaSettingsProvider();

                case 10:
                    return new CsdlSettingsProvider();

                case 12:
                    return new SmsSettingsProvider();

                case 13:
                    return new MailSettingsProvider();

                case 6:
                    return new EspaXSettingsProvider();

                case 11:
                    return new ModemPrinterSettingsProvider();

                case 14:
                    return new SosAccessSettingsProvider();

                default:
                    return new EmptyOutputSettingsProvider();
            }
        }

        public IOutputSettingsProvider GetStandardSettingsProvider()
        {
            return new StandardSettingsProvider();
        }
    }
}
