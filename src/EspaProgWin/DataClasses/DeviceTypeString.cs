/*
 * Wraps a DeviceType value so it shows its registered display text.
 */
namespace EspaProgWin.DataClasses
{
    public class DeviceTypeString : EnumToString<DeviceType>
    {
        public DeviceTypeString(DeviceType _value) : base(_value) { }
    }
}
