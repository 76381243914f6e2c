/*
 * Names five kinds of input control as integer-backed enum values.
 */
namespace MultipleControls {

	/// <summary>
	/// DatePicker is 0, so the last member, EditComboBox, is 4.
	/// </summary>
	public enum ControlType { DatePicker = 0, TimePicker, EditBox, ComboBox, EditComboBox };
}
