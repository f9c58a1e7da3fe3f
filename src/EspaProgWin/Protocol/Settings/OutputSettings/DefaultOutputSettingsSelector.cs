/*
 * Maps an output protocol number to the provider describing that protocol's settings. A new
 * provider is created on every call, and any number outside the listed ProtocolVersion cases gets
 * an EmptyOutputSettingsProvider, so the result is never null. The standard settings provider is
 * returned separately, whatever the protocol number.
 */
using EspaProgWin.DataClasses;

namespace EspaProgWin.Protocol.Settings.OutputSettings
{
    public class DefaultOutputSettingsSelector : IOutputSettingsSelector
    {
        public IOutputSettingsProvider GetOutputSettingsProvider(int _outputProtocol)
        {
            // The case labels must be compile-time constants, so the ProtocolVersion members used
            // here have to be constants of a type that converts to int.
            switch (_outputProtocol)
            {
                case ProtocolVersion.Version444:
                    return new EspaSettingsProvider();

                case ProtocolVersion.Version_CSDL:
                    return new CsdlSettingsProvider();

                case ProtocolVersion.Version_SMS:
                    return new SmsSettingsProvider();

                case ProtocolVersion.Version_MAIL:
                    return new MailSettingsProvider();

                case ProtocolVersion.Version_ESPAX:
                    return new EspaXSettingsProvider();

                case ProtocolVersion.Version_MODEM:
                    return new ModemPrinterSettingsProvider();

                case ProtocolVersion.Version_SOS_Access_II:
                    return new SosAccessSettingsProvider();

                default:
                    // Unknown or newly added protocol numbers end up here until a case is added
                    // for them.
                    return new EmptyOutputSettingsProvider();
            }
        }

        public IOutputSettingsProvider GetStandardSettingsProvider()
        {
            // This provider does not depend on the protocol number and is created anew on each
            // call.
            return new StandardSettingsProvider();
        }
    }
}
