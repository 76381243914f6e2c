/*
 * Holds the settings of a rule condition that matches Windows event log entries, as plain get/set
 * data classes with no logic of their own. WindowsRuleCondition extends RuleCondition with event
 * ID, source, category and user strings, an EventTypes flag set and a list of WindowsFilterLine
 * entries. Each filter line points at a WindowsLogField and pairs it with an operator, a value, a
 * negation flag and bracket counts, so a list of lines can express a grouped boolean filter.
 * Nothing here validates or parses the stored values.
 */
using System;
using System.Collections.Generic;
using selmcrmi;

namespace ScanningProfiles
{
    /// <summary>
    /// Five independent flags with nothing keeping them exclusive, so a condition can select, for
    /// example, both Error and Warning at once.
    /// </summary>
    public class EventTypes
    {
        private bool isError;
        private bool isWarning;
        private bool isInformation;
        private bool isSuccess;
        private bool isFailure;

        /// <summary>
        /// Clears every flag explicitly, giving the same result as the C# defaults for bool fields.
        /// </summary>
        public EventTypes()
        {
            isError = false;
            isWarning = false;
            isInformation = false;
            isSuccess = false;
            isFailure = false;
        }

        /// <summary>
        /// Parameters shadow the fields, hence the this. prefix; being five positional bools in the
        /// order error, warning, information, success, failure, swapped arguments still compile.
        /// </summary>
        public EventTypes(bool isError, bool isWarning, bool isInformation, bool isSuccess, bool isFailure)
        {
            this.isError = isError;
            this.isWarning = isWarning;
            this.isInformation = isInformation;
            this.isSuccess = isSuccess;
            this.isFailure = isFailure;
        }
        public bool IsError
        {
            get { return isError; }
            set { isError = value; }
        }
        public bool IsWarning 
        { 
            get { return isWarning; }
            set { isWarning = value; }
        }
        public bool IsInformation
        {
            get { return isInformation; }
            set { isInformation = value; }
        }
        public bool IsSuccess
        {
            get { return isSuccess; }
            set { isSuccess = value; }
        }
        public bool IsFailure
        {
            get { return isFailure; }
            set { isFailure = value; }
        }
    }

    /// <summary>
    /// Describes one field of a log record; Position and HashCode are stored exactly as given, with
    /// no range or format check.
    /// </summary>
    public class WindowsLogField
    {
        private string name;
        private bool isExtended;
        private string hashCode;
        private int position;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool IsExtended
        {
            get { return isExtended; }
            set { isExtended = value; }
        }
        public string HashCode
        {
            get { return hashCode; }
            set { hashCode = value; }
        }
        public int Position
        {
            get { return position; }
            set { position = value; }
        }
    }
    /// <summary>
    /// One line of a filter expression: OpenBrackets and CloseBrackets are counts of brackets
    /// around the line, Not negates it and LineOperator holds how it links with another line.
    /// </summary>
    public class WindowsFilterLine
    {
        private WindowsLogField field;
        private FiltersSettings.FieldOperator fieldOperator;
        private string value;
        private FiltersSettings.LineLinkOperator lineOperator;
        private int openBrackets;
        private int closeBrackets;
        private bool not;

        public WindowsLogField Field 
        {
            get { return field; }
            set { field = value; }
        }
        public FiltersSettings.FieldOperator FieldOperator
        {
            get { return fieldOperator; }
            set { fieldOperator = value; }
        }
        public string Value
        {
            get { return this.value; }
            // this.value is needed because the bare name value here is the setter's implicit
            // parameter, not the field.
            set { this.value = value; }
        }
        public FiltersSettings.LineLinkOperator LineOperator
        {
            get { return lineOperator; }
            set { lineOperator = value; }
        }
        public int OpenBrackets 
        { 
            get { return openBrackets; }
            set { openBrackets = value; }
        }
        public int CloseBrackets 
        { 
            get { return closeBrackets; }
            set { closeBrackets = value; }
        }
        public bool Not
        {
            get { return not; }
            set { not = value; }
        }
    }

    /// <summary>
    /// EventIds, Source, Category and Users are kept as single raw strings; any splitting of lists
    /// happens outside this class.
    /// </summary>
    public class WindowsRuleCondition : RuleCondition
    {
        private string eventIds;
        private string source;
        private string category;
        private string users;
        /// <summary>
        /// Stays null until assigned, since no constructor here creates an EventTypes.
        /// </summary>
        private EventTypes eventType;
        /// <summary>
        /// Null until set; the property hands out the list itself, so adding lines through it
        /// changes this condition.
        /// </summary>
        private List<WindowsFilterLine> extendedFilters;

        public string EventIds 
        {
            get { return eventIds; }
            set { eventIds = value; }
        }
        public string Source 
        {
            get { return source; }
            set { source = value; }
        }
        public string Category 
        {
            get { return category; }
            set { category = value; }
        }
        public string Users 
        {
            get { return users; }
            set { users = value; }
        }
        public EventTypes Type 
        {
            get { return eventType; }
            set { eventType = value; }
        }
        public List<WindowsFilterLine> ExtendedFilters
        {
            get { return extendedFilters; }
            set { extendedFilters = value; }
        }
    }
}
