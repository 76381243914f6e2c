/*
 * Lists four control kinds, numbered 0 to 3 in declaration order.
 */
namespace ScanningProfiles
{
    public enum ControlType
    {
        DatePicker,
        TimePicker,
        EditBox,
        ComboBox
    };
}
