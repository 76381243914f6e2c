/*
 * Gathers the selmcrmi configuration objects behind one gateway for the log browsers: column
 * layouts, table definitions, filters, panel settings, module name/value pairs, branding and
 * database settings. The LogType constructor stores the type first, then loads the table
 * definition and the per-type lookup tables that the field-value and field-type methods read, so
 * those methods rely on that constructor having run. The column methods walk evtViewerColumns as a
 * cursor: MoveFirstColumn, then GetProperty on the current column, then MoveNextColumn. That
 * cursor position is shared by every column call. Many public methods catch exceptions, log the
 * message through LANDETROLog and return null, -1, 0 or their input instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using GarreNo;
using selmcrmi;
using selmcrmi.DbStructure;
using static selmcrmi.FiltersSettings;
using selmcrmi.PannelSettings;
using selmcrmi.SyslogInfo;

namespace LogBrowsersUtils
{
    public class CrmiGateway
    {
        #region Private Members

		/// <summary>
		/// These constants are read only by IsDatabaseConfigured, which passes all of them in this
		/// order to StockEx.GetData for both the server name and the database name.
		/// </summary>
		private const string passPhrase = "PASS_PHRASE_PLACEHOLDER";
		private const string saltValue = "SALT_VALUE_PLACEHOLDER";
		private const string hashAlgorithm = "SHA1";

		private const int passwordIterations = 5;
		private const string initVector = "0123456789012345";
		private const int keySize = 256;

		// Columns definitions
		private EvtViewerColumns evtViewerColumns = new EvtViewerColumns();

		// DbStructureInfo - contains useful info from DbStructure.xml
		private DbStructureInfo dbStructureInfo = new DbStructureInfo();

		// DbStructure
		private selmcrmi.DbStructure.TableDefinition tableDefinition;

		// Filters
		private FiltersSettings filterSettings = new FiltersSettings();

		// LogType
		private selmcrmi.DbStructure.LogType logType;

		// PannelSettings
		private PannelManager panelManager = new PannelManager();

		// ConfigNVPs
		private ConfigNVPs configNVPs = new ConfigNVPs();

		// Branding
		private Branding branding = new Branding();

		// SyslogManager
		private SyslogInfoManager syslogInfoManager = new SyslogInfoManager();

		// Database settings
		private DatabaseSettings databaseSettings = new DatabaseSettings();

		// Field values
		private FieldValuesInfo fieldValueInfo = new FieldValuesInfo();
		/// <summary>
		/// The lookup tables are filled by GetFieldValues according to logType and stay null for
		/// log types that do not load them. The ArrayLists hold strings and are indexed by numeric
		/// code.
		/// </summary>
		private ArrayList typesTable = null;
		private ArrayList pcAlertLevelTable = null;
		private ArrayList inWorkHoursTable = null;
		private List<FacilityData> facilityTable = null;
		private List<SeverityData> severityTable = null;

        #endregion

        #region Public Methods
        
        // constructors
		public CrmiGateway()
		{
		}

		/// <summary>
		/// logType is assigned before anything else because GetTableDefinition and GetFieldValues
		/// both read it. If either step throws, the error is logged and the gateway is left partly
		/// initialised rather than failing construction.
		/// </summary>
		public CrmiGateway(LogType logType)
		{
			try
			{
				this.logType = logType;

				// Table definition
				tableDefinition = GetTableDefinition();

				// Field values
				GetFieldValues();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}
        #region Columns manipulation methods

		/// <summary>
		/// Comparison used by List.Sort to order headers by ascending Index. For example, indexes
		/// 3, 0, 1 sort to 0, 1, 3.
		/// </summary>
		private static int CompareColumnHeaders(ColumnHeaderItem x, ColumnHeaderItem y)
		{
			if (x.Index < y.Index)
				return -1;
			else if (x.Index == y.Index)
				return 0;
			else
				return 1;
		}

		/// <summary>
		/// Counts the columns of columnType whose stored Visible property is "1" (visible true) or
		/// "0" (visible false). Columns are visited with the evtViewerColumns cursor until
		/// MoveNextColumn returns an empty id. Returns 0 on error.
		/// </summary>
		public int GetColumnHeadersCount(int columnType, bool visible)
		{
			try
			{
				string visibleProperty = "1";
				if (!visible)
					visibleProperty = "0";
				int nrColumns = 0;
				string id = evtViewerColumns.MoveFirstColumn(columnType);
				while (id != "")
				{
					if (evtViewerColumns.GetProperty("Visible").Equals(visibleProperty))
						++nrColumns;
					id = evtViewerColumns.MoveNextColumn();
				}
				return nrColumns;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return 0;
			}
		}

		/// <summary>
		/// Builds a header for every column of columnType, visible or not, and returns them sorted
		/// by Index. Returns null if anything throws, for example when the stored Index or Width is
		/// not an integer.
		/// </summary>
		public List<ColumnHeaderItem> GetColumnHeaderList(int columnType)
		{
			try
			{
				List<ColumnHeaderItem> columnHeaders = new List<ColumnHeaderItem>();
				string id = evtViewerColumns.MoveFirstColumn(columnType);

				while (id != "")
				{
					ColumnHeaderItem columnHeaderItem = new ColumnHeaderItem();
					columnHeaderItem.Id = id;
					columnHeaderItem.Index = int.Parse(evtViewerColumns.GetProperty("Index"));
					// Ids containing "field" get a generated caption made of the Field resource
					// and whatever follows "field". The +5 skips those five letters, so "field12"
					// gives Field + "12". Other ids take their caption from the DbStructure
					// strings for the current logType.
					if (id.Contains("field"))
					{
						columnHeaderItem.Text = Properties.Resources.Field + id.Substring(id.IndexOf("field") + 5);
					}
					else
						columnHeaderItem.Text = dbStructureInfo.GetStringForColumn(logType, id);
					columnHeaderItem.Visible = evtViewerColumns.GetProperty("Visible") == "1";
					columnHeaderItem.Width = int.Parse(evtViewerColumns.GetProperty("Width"));

					columnHeaders.Add(columnHeaderItem);

					id = evtViewerColumns.MoveNextColumn();
				}

				columnHeaders.Sort(CompareColumnHeaders);

				return columnHeaders;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Same construction as the one-argument overload, but keeps only columns whose stored
		/// visibility equals visible. Visible on each item is therefore always the requested value.
		/// </summary>
		public List<ColumnHeaderItem> GetColumnHeaderList(int columnType, bool visible)
		{
			try
			{
				List<ColumnHeaderItem> columnHeaders = new List<ColumnHeaderItem>();
				string id = evtViewerColumns.MoveFirstColumn(columnType);

				while (id != "")
				{
					bool columnVisible = evtViewerColumns.GetProperty("Visible") == "1";
					if (columnVisible == visible)
					{
						ColumnHeaderItem columnHeaderItem = new ColumnHeaderItem();
						columnHeaderItem.Id = id;
						columnHeaderItem.Index = int.Parse(evtViewerColumns.GetProperty("Index"));
						if (id.Contains("field"))
						{
							columnHeaderItem.Text = Properties.Resources.Field + id.Substring(id.IndexOf("field") + 5);
						}
						else
							columnHeaderItem.Text = dbStructureInfo.GetStringForColumn(logType, id);
						columnHeaderItem.Visible = visible;
						columnHeaderItem.Width = int.Parse(evtViewerColumns.GetProperty("Width"));

						columnHeaders.Add(columnHeaderItem);
					}
					id = evtViewerColumns.MoveNextColumn();
				}

				columnHeaders.Sort(CompareColumnHeaders);

				return columnHeaders;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Writes only the Width of each listed header back to its column, looked up by Id.
		/// SaveUpdates then runs once, after all of them, so every width is committed together.
		/// </summary>
		public void SetColumnHeaders(int columnType, bool visible, List<ColumnHeaderItem> columnHeaders)
		{
			try
			{
				foreach (ColumnHeaderItem columnHeaderItem in columnHeaders)
				{
					evtViewerColumns.MoveToColumnById(columnType, columnHeaderItem.Id);
					evtViewerColumns.SetProperty("Width", columnHeaderItem.Width.ToString());
				}

				// Commit update
				evtViewerColumns.SaveUpdates();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Writes Index, Width and Visible for a single column and commits immediately. Visible is
		/// stored as "1" or "0", the same form that the read methods compare against.
		/// </summary>
		public void SetColumnHeader(int columnType, ColumnHeaderItem columnHeaderItem)
		{
			try
			{
				evtViewerColumns.MoveToColumnById(columnType, columnHeaderItem.Id);
				evtViewerColumns.SetProperty("Index", columnHeaderItem.Index.ToString());
				evtViewerColumns.SetProperty("Width", columnHeaderItem.Width.ToString());
				evtViewerColumns.SetProperty("Visible", columnHeaderItem.Visible ? "1" : "0");
				evtViewerColumns.SaveUpdates();
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		#endregion

		#region DbStructureInfo Methods

		// Returns a LogTableInfo with the specified Id
		public LogTableInfo GetLogTablesInfo(int id)
		{
			// Linear search through the log tables for the current logType. Returns the first
			// entry with a matching Id, or null when none matches.
			try
			{
				ArrayList listLogTableInfo = dbStructureInfo.GetLogTablesInfo(logType);
				foreach (LogTableInfo info in listLogTableInfo)
				{
					if (info.Id == id)
						return info;
				}
				return null;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		// Returns ArrayList of LogTableInfo with the specified type
		public ArrayList GetLogsInfo(LogType type)
		{
			try
			{
				return dbStructureInfo.GetLogTablesInfo(type);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		#endregion

		#region DbStructure methods

		// Returns the table definition for the current type of log view
		public TableDefinition GetTableDefinition()
		{
			try
			{
				// Reads the definition for the gateway's logType. With the parameterless
				// constructor logType keeps its default value.
				return dbStructureInfo.GetTableDefinition(logType);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Maps a column display name to its column name through ColumnsDisplayHash. Unknown names
		/// are returned unchanged, and so is the input when tableDefinition is null and the lookup
		/// throws.
		/// </summary>
		public string GetFieldName(string displayName)
		{
			try
			{
				if (tableDefinition.ColumnsDisplayHash.Contains(displayName))
					return ((ColumnDefinition)tableDefinition.ColumnsDisplayHash[displayName]).Name;
				else
					return displayName;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return displayName;
			}
		}

		// Given a field id display name it returns the actual field name
		public string GetActFieldName(string fieldId)
		{
			// Translates a column id to the expression used in queries. The lparams/pparams
			// prefixes and their _1 variants are the table aliases joined in
			// GetActivityHistoryQuery, so "parent_caller" becomes the user name of the parent
			// logon row. Unlisted ids pass through unchanged.
			try
			{
				switch (fieldId)
				{
					case "type":
						return "TYPE";
					case "date":
						return "EVENT_DATE";
					case "time":
						return "EVENT_TIME";
					case "eventid":
						return "EVENTID";
					case "computer":
						return "COMPUTER";
					case "selmid":
						return "SELMID";
					case "caller":
						return "lparams.USER_NAME";
					case "parent_caller":
						return "lparams_1.USER_NAME";
					case "process":
						return "pparams.FILE_NAME";
					case "parent_process":
						return "pparams_1.FILE_NAME";
					case "resource":
						return "RESOURCE_NAME";
					case "action":
						return "DESCRIPTION";
					default:
						return fieldId;
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return fieldId;
			}
		}

		#endregion

		#region Filters Methods

		// Find a color filter based on the filter line field name
		public Filter FindColorFilter(int groupId, string fieldName, string filterName, ref int filterIndex)
		{
			// Looks for a color filter in the group whose first line refers to fieldName. If one
			// is found, its position in the group list is written to filterIndex. If none is
			// found, a new color filter is added and returned, and filterIndex is left as the
			// caller passed it.
			try
			{
				Filter result = null;

				ArrayList filters = filterSettings.GetColorFiltersByGroup(groupId);
				for (int i = 0; i < filters.Count; ++i)
				{
					Filter filter = (Filter)filters[i];
					FilterLineCollection fitlerLineCollection = filterSettings.GetFilterLines(filter.Id);
					FilterLine filterLine = fitlerLineCollection.Lines[0];
					if (!filterLine.IsExtended)
					{
						// Plain lines are matched by SqlFieldName, ignoring case.
						if (String.Compare(filterLine.SqlFieldName, fieldName, true) != 0)
							continue;

						filterIndex = i;
						result = filter;
						break;
					}
					else
					{
						// Extended lines are matched by the text after the first space of
						// fieldName, padded to two characters. For example, "Field 7" gives "07"
						// and "Field 12" gives "12". Without a space, IndexOf returns -1, so the
						// whole name is used.
						string extFieldName = fieldName;
						extFieldName = extFieldName.Substring(extFieldName.IndexOf(" ") + 1);
						if (extFieldName.Length == 1)
							extFieldName = "0" + extFieldName;

						if (filterLine.ExtendedFieldName.Equals(extFieldName))
						{
							filterIndex = i;
							result = filter;
							break;
						}
					}
				}

				// Not found, create a new filter
				if (result == null)
				{
					result = new Filter();
					result.IsColor = true;
					// The name is set after AddFilter because it includes result.Id, which is read
					// only once the filter has been added. A filterName of "Color" would give a
					// name like "Color 5".
					filterSettings.AddFilter(result);
					result.Name = filterName + " " + result.Id.ToString();
				}

				return result;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the Id of a stored color filter in the group that matches colorFilter's first
		/// line, and sets idExists to true when one is found. Otherwise colorFilter is added and
		/// its own Id is returned with idExists false. On error it returns -1.
		/// </summary>
		public int GetColorFilterId(int groupId, Filter colorFilter, out bool idExists)
		{
			idExists = false;
			try
			{
				FilterLine filterLine = colorFilter.Lines.Lines[0];

				ArrayList arColorFilters = filterSettings.GetColorFiltersByGroup(groupId);
				for (int i = 0; i < arColorFilters.Count; ++i)
				{
					Filter filter = (Filter)arColorFilters[i];
					FilterLineCollection fitlerLineCollection = filterSettings.GetFilterLines(filter.Id);
					FilterLine storedFilterLine = fitlerLineCollection.Lines[0];
					if (!storedFilterLine.IsExtended)
					{
						// A plain line matches only if the field name (ignoring case), the
						// operator and the value all agree. Any difference moves on to the next
						// stored filter.
						if ((String.Compare(storedFilterLine.SqlFieldName, filterLine.SqlFieldName, true)) != 0 ||
							 (storedFilterLine.FieldOperator != filterLine.FieldOperator) || (!storedFilterLine.Value.Equals(filterLine.Value)))
							continue;

						idExists = true;
						return filter.Id;
					}
					else
					{
						// Extended stored lines compare only the padded field suffix, using the
						// same space and "0" padding rule as FindColorFilter. Operator and value
						// are not compared here.
						string extFieldName = filterLine.FieldName;
						extFieldName = extFieldName.Substring(extFieldName.IndexOf(" ") + 1);
						if (extFieldName.Length == 1)
							extFieldName = "0" + extFieldName;

						if (storedFilterLine.ExtendedFieldName.Equals(extFieldName))
						{
							idExists = true;
							return filter.Id;
						}
					}
				}

				// Not found, create the new filter
				filterSettings.AddFilter(colorFilter);

				return colorFilter.Id;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return -1;
			}
		}

		// Deletes all color filters from the database for the specified group
		public void ClearColorFilters(int groupId)
		{
			// Each color filter returned for the group is removed through DeleteFilter on the
			// settings object. Viewer children are not walked here, unlike this class's
			// DeleteFilter.
			try
			{
				ArrayList listColorFilters = filterSettings.GetColorFiltersByGroup(groupId);
				foreach (Filter filter in listColorFilters)
				{
					filterSettings.DeleteFilter(filter);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		public void UpdateFilterLines(int filterId, FilterLineCollection filterLineCollection)
		{
			try
			{
				// Note the argument order of the underlying call: the collection comes first, then
				// the filter id.
				filterSettings.UpdateLines(filterLineCollection, filterId);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		public void UpdateFilter(Filter filter)
		{
			try
			{
				// The last line's link operator is forced to And before saving, so whatever the
				// caller left there is overwritten. An empty Lines collection makes the index -1,
				// which throws and is logged, and nothing is saved.
				filter.Lines.Lines[filter.Lines.Lines.Count - 1].LineLinkOperator = LineLinkOperator.And;
				filterSettings.UpdateFilter(filter);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		public void AddFilter(Filter filter)
		{
			try
			{
				// Applies the same And rule to the last line as UpdateFilter before the filter is
				// stored.
				filter.Lines.Lines[filter.Lines.Lines.Count - 1].LineLinkOperator = LineLinkOperator.And;
				filterSettings.AddFilter(filter);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		public void DeleteFilter(Filter filter)
		{
			try
			{
				// Viewer filters whose group is this filter's Id are treated as its children. They
				// are deleted recursively, depth first, before the filter itself. An exception
				// part way through leaves the filters already deleted removed.
				ArrayList children = filterSettings.GetViewerFiltersByGroup(filter.Id);
				foreach (Filter child in children)
				{
					DeleteFilter(child);
				}
				filterSettings.DeleteFilter(filter);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		// Verifies if the specified Filter name exists
		public bool ExistFilterName(int parentId, string filterName)
		{
			// Compares names among the children of parentId, ignoring case, so "Errors" and
			// "errors" count as the same. This method has no try/catch, so failures reach the
			// caller.
			ArrayList arrayFilters = filterSettings.GetViewerFiltersByGroup(parentId);
			foreach (Filter filter in arrayFilters)
			{
				if (String.Compare(filter.Name, filterName, true) == 0)
					return true;
			}

			return false;
		}

		// Gets filters

		public ArrayList GetColorFiltersByGroupId(int groupId)
		{
			try
			{
				// Replaces the shared FiltersSettings instance before querying. Every later filter
				// call on this gateway uses the new instance.
				filterSettings = new FiltersSettings();
				return filterSettings.GetColorFiltersByGroup(groupId);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		public ArrayList GetViewerFiltersByGroupId(int groupId)
		{
			try
			{
				return filterSettings.GetViewerFiltersByGroup(groupId);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		public FilterLineCollection GetFilterLines(int filterId)
		{
			try
			{
				return filterSettings.GetFilterLines(filterId);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		public Filter GetFilter(int filterId)
		{
			try
			{
				return filterSettings.GetFilterById(filterId);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		#endregion

		#region Field values - display and database mapping

		/// <summary>
		/// Formats a raw column value for display according to logType. Date and time columns must
		/// hold a DateTime, and the syslog FACILITY and SEVERITY columns must hold an int. A null
		/// fieldValue or a different boxed type throws, because nothing here catches.
		/// </summary>
		public string GetFieldDisplayValue(string fieldName, object fieldValue)
		{
			switch (logType)
			{
				// NT logs name their date and time columns EVENT_DATE and EVENT_TIME. The W3C and
				// syslog branches use DATE and TIME.
				case LogType.NtLog:
					switch (fieldName)
					{
						case "EVENT_DATE":
							return ((DateTime)fieldValue).ToShortDateString();
						case "EVENT_TIME":
							return ((DateTime)fieldValue).ToLongTimeString();
						default:
							return fieldValue.ToString();
					}
					
				case LogType.W3CLog:
					switch (fieldName)
					{
						case "DATE":
							return ((DateTime)fieldValue).ToShortDateString();
						case "TIME":
							return ((DateTime)fieldValue).ToLongTimeString();
						default:
							return fieldValue.ToString();
					}

				case LogType.SysLog:
					switch (fieldName)
					{
						case "DATE":
							return ((DateTime)fieldValue).ToShortDateString();
						case "TIME":
							return ((DateTime)fieldValue).ToLongTimeString();
						case "FACILITY":
							return GetFacilityDisplayValue((int)fieldValue);
						case "SEVERITY":
							return GetSeverityDisplayValue((int)fieldValue);
						default:
							return fieldValue.ToString();
					}

				default:
					return fieldValue.ToString();
			}
		}

		/// <summary>
		/// Converts text typed for a coded column back into the value stored in the database. For
		/// example, a TYPE text becomes the string form of its index in typesTable, or "-1" when
		/// nothing matches. contains chooses between substring and whole-string matching. Columns
		/// without codes are returned unchanged.
		/// </summary>
		public string GetFieldValue(string fieldName, string fieldValue, Boolean contains)
		{
			switch (logType)
			{
				case LogType.NtLog:
					switch (fieldName)
					{
						case "TYPE":
							return GetTypeValue(fieldValue, contains);
						case "PC_ALERT_LEVEL":
							return GetPcAlertLevelValue(fieldValue, contains);
						case "IN_WORK_HOURS":
							return GetInWorkHoursValue(fieldValue, contains);
						default:
							return fieldValue;
					}

				case LogType.W3CLog:
					switch(fieldName)
					{
						case "PC_ALERT_LEVEL":
							return GetPcAlertLevelValue(fieldValue, contains);
						default:
							return fieldValue;
					}

				case LogType.SysLog:
					switch (fieldName)
					{
						case "PC_ALERT_LEVEL":
							return GetPcAlertLevelValue(fieldValue, contains);
						case "FACILITY":
							return GetFacilityValue(fieldValue, contains);
						case "SEVERITY":
							return GetSeverityValue(fieldValue, contains);
						default:
							return fieldValue;
					}
				default:
					return fieldValue;
			}
		}

		/// <summary>
		/// Tells whether a column is compared as text. Only the listed date, time and numeric
		/// columns of each log type return false. Every other column, and every other log type,
		/// returns true.
		/// </summary>
		public bool IsStringField(string fieldName)
		{
			switch (logType)
			{
				case LogType.NtLog:
					switch (fieldName)
					{
						case "EVENT_DATE":
							return false;
						case "EVENT_TIME":
							return false;
						case "EVENTID":
							return false;
						default:
							return true;
					}
				case LogType.W3CLog:
					switch (fieldName)
					{
						case "DATE":
							return false;
						case "TIME":
							return false;
						case "S-PORT":
							return false;
						case "SC-STATUS":
							return false;
						default:
							return true;
					}
				case LogType.SysLog:
					{
						switch (fieldName)
						{
							case "SOURCE_PID":
								return false;
							default:
								return true;
						}
					}
				default:
					return true;
			}
		}

		#endregion

		#region Panels Methods

		public List<PannelInfo> GetViewPanels(string viewName)
		{
			List<PannelInfo> panels = new List<PannelInfo>();
			return panels;
		}

		public List<PannelInfo> GetViewDefaultPanels(string viewName)
		{
			List<PannelInfo> panels = new List<PannelInfo>();
			return panels;
		}

		public void UpdateViewPanels(string viewName, List<PannelInfo> panelsInfo)
		{
		}

		#endregion

		#region Filters methods

		/// <summary>
		/// Copies each listed FilterLine property into a new instance. Id and IdFilter are kept, so
		/// the copy still refers to the same stored line and filter.
		/// </summary>
		public FilterLine CloneFilterLine(FilterLine fitlerLine)
		{
			FilterLine result = new FilterLine();

			result.ClosedBracketsCount = fitlerLine.ClosedBracketsCount;
			result.DisplayValue = fitlerLine.DisplayValue;
			result.ExtendedFieldName = fitlerLine.ExtendedFieldName;
			result.FieldName = fitlerLine.FieldName;
			result.FieldOperator = fitlerLine.FieldOperator;
			result.FieldType = fitlerLine.FieldType;
			result.Id = fitlerLine.Id;
			result.IdFilter = fitlerLine.IdFilter;
			result.Index = fitlerLine.Index;
			result.IsExtended = fitlerLine.IsExtended;
			result.LineLinkOperator = fitlerLine.LineLinkOperator;
			result.NotOperator = fitlerLine.NotOperator;
			result.OpenBracketsCount = fitlerLine.OpenBracketsCount;
			result.SqlFieldName = fitlerLine.SqlFieldName;
			result.Value = fitlerLine.Value;

			return result;
		}

		public FilterLineCollection CloneFilterLineCollection(FilterLineCollection filterLineCollection, int startPos)
		{
			FilterLineCollection result = new FilterLineCollection();
			for (int i = startPos; i < filterLineCollection.Lines.Count; ++i)
			{
				FilterLine fitlerLine = filterLineCollection.Lines[i];
				result.Add(CloneFilterLine(fitlerLine));
			}
			return result;
		}

		/// <summary>
		/// Copies the filter's properties, keeping its Id, and the lines from startPos onward using
		/// CloneFilterLineCollection.
		/// </summary>
		public Filter CloneFilter(Filter filter, int startPos)
		{
			Filter result = new Filter();

			result.Color = filter.Color;
			result.Description = filter.Description;
			result.GroupId = filter.GroupId;
			result.Id = filter.Id;
			result.Index = filter.Index;
			result.IsColor = filter.IsColor;
			result.IsRule = filter.IsRule;
			result.IsViewer = filter.IsViewer;
			result.Lines = CloneFilterLineCollection(filter.Lines, startPos);
			result.Name = filter.Name;

			return result;
		}

		#endregion

		#region ConfingNVPs Methods

		/// <summary>
		/// Stores the value as text under the module's "description location" key. Any exception is
		/// swallowed, so a failed save passes silently.
		/// </summary>
		public void SetDescriptionLocation(string moduleName, int value)
		{
			try
			{
				configNVPs.SetValue(moduleName, "description location", value.ToString());
			}
			catch {}
		}

		/// <summary>
		/// Falls back to 1 when the module has no entry for the key. A stored value that is not an
		/// integer makes int.Parse throw to the caller.
		/// </summary>
		public int GetDescriptionLocation(string moduleName)
		{
			Dictionary<string, string> configNVP = configNVPs.GetConfigNVPsForModule(moduleName);
			if ((configNVP != null) && (configNVP.ContainsKey("description location")))
				return int.Parse(configNVP["description location"]);
			else
				return 1;
		}

		public void SetDescriptionPanelSize(string moduleName, int value)
		{
			try
			{
				configNVPs.SetValue(moduleName, "description panel size", value.ToString());
			}
			catch {}
		}

		/// <summary>
		/// Falls back to 405 when the module has no "description panel size" entry.
		/// </summary>
		public int GetDescriptionPanelSize(string moduleName)
		{
			Dictionary<string, string> configNVP = configNVPs.GetConfigNVPsForModule(moduleName);
			if ((configNVP != null) && (configNVP.ContainsKey("description panel size")))
				return int.Parse(configNVP["description panel size"]);
			else
				return 405;
		}

        /// <summary>
        /// Reads "level number" from the LogBrowsers module's settings regardless of the caller,
        /// and falls back to 3.
        /// </summary>
        public int GetMaxLevelNumber()
        {
            Dictionary<string, string> configNVP = configNVPs.GetConfigNVPsForModule("LogBrowsers");
            if ((configNVP != null) && (configNVP.ContainsKey("level number")))
                return int.Parse(configNVP["level number"]);
            else
                return 3;
        }

		/// <summary>
		/// Reads "refresh interval" from the LogMonitor module's settings, falling back to 10.
		/// </summary>
		public int GetRefreshInterval()
		{
			Dictionary<string, string> configNVP = configNVPs.GetConfigNVPsForModule("LogMonitor");
			if ((configNVP != null) && (configNVP.ContainsKey("refresh interval")))
				return int.Parse(configNVP["refresh interval"]);
			else
				return 10;
		}
		#endregion

		#region Database Methods

		/// <summary>
		/// Both settings are passed through StockEx.GetData before the check. The result is false
		/// only when either processed value is empty or whitespace.
		/// </summary>
		public bool IsDatabaseConfigured()
		{
			string serverName = "";
			string databaseName = "";
			try
			{
				serverName = databaseSettings.GetProperty("ServerName");
				databaseName = databaseSettings.GetProperty("DatabaseName");

				serverName = StockEx.GetData(serverName, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
				databaseName = StockEx.GetData(databaseName, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

				if (serverName.Trim().Length == 0 ||
					 databaseName.Trim().Length == 0)
					 return false;
			}
			catch { }

			return true;
		}
		#endregion

		#region Branding

		/// <summary>
		/// Passes the property name straight to Branding.GetProperty and returns its result.
		/// </summary>
		public string GetBrandigInfo(string name)
		{
			return branding.GetProperty(name);
		}

		#endregion

		#region PanelSettings

		public PannelInfo GetPanel(string panelName)
		{
			try
			{
				// Panel lookups are by name through PannelManager. Errors are logged and return
				// null.
				return panelManager.GetPannelInfo(panelName);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
				return null;
			}
		}

		public void UpdatePanel(PannelInfo panelInfo)
		{
			try
			{
				panelManager.UpdatePannelInfo(panelInfo);
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Error, "Exception: {0}", ex.Message);
			}
		}

		#endregion

		/// <summary>
		/// Returns the type texts with duplicates removed, keeping the first occurrence order. Once
		/// duplicates are dropped, positions in this list can differ from the numeric codes used by
		/// GetTypeDisplayValue.
		/// </summary>
		public ArrayList GetTypesTable()
		{
			ArrayList table = new ArrayList();
			foreach (string type in typesTable)
			{
				if (!table.Contains(type))
					table.Add(type);
			}
			return table;
		}

		/// <summary>
		/// Deduplicates pcAlertLevelTable in the same first-occurrence order as GetTypesTable.
		/// </summary>
		public ArrayList GetPcAlertLevelTable()
		{
			ArrayList table = new ArrayList();
			foreach (string type in pcAlertLevelTable)
			{
				if (!table.Contains(type))
					table.Add(type);
			}
			return table;
		}

		/// <summary>
		/// Deduplicates inWorkHoursTable in the same way.
		/// </summary>
		public ArrayList GetInWorkHoursTable()
		{
			ArrayList table = new ArrayList();
			foreach (string type in inWorkHoursTable)
			{
				if (!table.Contains(type))
					table.Add(type);
			}
			return table ;
		}

		/// <summary>
		/// Loads only the tables the current logType uses. NT logs get type, alert level and
		/// work-hours texts. W3C logs get alert levels only. Syslog gets facility and severity data
		/// plus alert levels. Tables for other types keep their earlier value.
		/// </summary>
		public void GetFieldValues()
		{
			if (logType == LogType.NtLog)
			{
				typesTable = fieldValueInfo.GetTexts("EVENTS.TYPE");
				pcAlertLevelTable = fieldValueInfo.GetTexts("EVENTS.PC_ALERT_LEVEL");
				inWorkHoursTable = fieldValueInfo.GetTexts("EVENTS.IN_WORK_HOURS");
			}
			else if (logType == LogType.W3CLog)
			{
				pcAlertLevelTable = fieldValueInfo.GetTexts("W3C.PC_ALERT_LEVEL");
			}
			else if (logType == LogType.SysLog)
			{
				facilityTable = syslogInfoManager.LoadFacilityData();
				severityTable = syslogInfoManager.LoadSeverityData();
				pcAlertLevelTable = fieldValueInfo.GetTexts("SYSLOG.PC_ALERT_LEVEL");
			}
		}

		/// <summary>
		/// The stored code is used directly as a list index. For example, code 2 returns
		/// typesTable[2], and a negative or out-of-range code returns the NA resource.
		/// </summary>
		public string GetTypeDisplayValue(int value)
		{
			if (value >= 0 && value < typesTable.Count)
				return (string)typesTable[value];
			return Properties.Resources.NA;
		}

		public string GetPcAlertLevelDisplayValue(int value)
		{
			if (value >= 0 && value < pcAlertLevelTable.Count)
				return (string)pcAlertLevelTable[value];
			return Properties.Resources.NA;
		}

		public string GetInWorkHoursDisplayValue(int value)
		{
			if (value >= 0 && value < inWorkHoursTable.Count)
				return (string)inWorkHoursTable[value];
			return Properties.Resources.NA;
		}

		/// <summary>
		/// Facility codes index facilityTable by position, so code 0 shows the first loaded entry.
		/// Out-of-range codes show NA.
		/// </summary>
		public string GetFacilityDisplayValue(int value)
		{
			if (value >= 0 && value < facilityTable.Count)
				return facilityTable[value].DisplayValue;
			return Properties.Resources.NA;
		}

		public string GetSeverityDisplayValue(int value)
		{
			if (value >= 0 && value < severityTable.Count)
				return severityTable[value].DisplayValue;
			return Properties.Resources.NA;
		}

		/// <summary>
		/// Searches from the end of the list, ignoring case, so when several entries match the
		/// highest index wins. With contains true, "WARN" matches "WARNING". With contains false,
		/// only the whole text matches. Returns -1 when nothing matches.
		/// </summary>
		private int GetIndexOf(ArrayList list, string value, bool contains)
		{
			int index = -1;
			value = value.ToUpper();
			for (int i = list.Count - 1; i >= 0; --i)
			{
				string fieldValue = ((string)list[i]).ToUpper();
				if (contains)
				{
					if (fieldValue.Contains(value))
					{
						index = i;
						break;
					}
				}
				else
					if (String.Compare(fieldValue, value) == 0)
					{
						index = i;
						break;
					}
			}

			return index;
		}

		public string GetTypeValue(string value, bool contains)
		{
			return GetIndexOf(typesTable, value, contains).ToString();
		}

		public string GetPcAlertLevelValue(string value, bool contains)
		{
			return GetIndexOf(pcAlertLevelTable, value, contains).ToString();
		}

		public string GetInWorkHoursValue(string value, bool contains)
		{
			return GetIndexOf(inWorkHoursTable, value, contains).ToString();
		}

		/// <summary>
		/// Returns the Value of the first facility, in list order, whose display text matches
		/// ignoring case, or an empty string when none does. Unlike the index-based lookups, the
		/// result is the item's Value property, not its position.
		/// </summary>
		public string GetFacilityValue(string value, bool contains)
		{
			value = value.ToUpper();
			foreach (FacilityData facilityData in facilityTable)
			{
				string fieldValue = facilityData.DisplayValue.ToUpper();
				if (contains)
				{
					if (fieldValue.Contains(value))
						return facilityData.Value.ToString();
				}
				else
					if (String.Compare(fieldValue, value) == 0)
						return facilityData.Value.ToString();
			}

			return "";
		}

		/// <summary>
		/// Severity counterpart of GetFacilityValue, with the same first-match order and the same
		/// empty-string result when nothing matches.
		/// </summary>
		public string GetSeverityValue(string value, bool contains)
		{
			value = value.ToUpper();
			foreach (SeverityData severityData in severityTable)
			{
				string fieldValue = severityData.DisplayValue.ToUpper();
				if (contains)
				{
					if (fieldValue.Contains(value))
						return severityData.Value.ToString();
				}
				else
					if (String.Compare(fieldValue, value) == 0)
						return severityData.Value.ToString();
			}

			return "";
		}

		// Given a string it returns the field type
		public FieldType GetFieldType(string fieldName)
		{
			// Looks the column up by name in the loaded table definition. Unknown names are
			// treated as Varchar.
			if (tableDefinition.ColumnsNameHash.Contains(fieldName))
			{
				ColumnDefinition columnDefinition = (ColumnDefinition)tableDefinition.ColumnsNameHash[fieldName];
				return columnDefinition.FieldType;
			}
			return FieldType.Varchar;
		}

		// Returns the filed operator display value
		public string GetFieldOperatorDisplayValue(FieldOperator fieldOperator)
		{
			// Maps each operator to its localized resource text. Operators not listed here give an
			// empty string.
			switch (fieldOperator)
			{
				case FieldOperator.Contains:
					return Properties.Resources.Contains;
				case FieldOperator.Equal:
					return Properties.Resources.Equal;
				case FieldOperator.GreaterThan:
					return Properties.Resources.GreaterThan;
				case FieldOperator.LessThan:
					return Properties.Resources.LessThan;
				case FieldOperator.Like:
					return Properties.Resources.Like;
				case FieldOperator.Occured:
					return Properties.Resources.Occured;
				default:
					return "";
			}
		}

		/// <summary>
		/// Reverse of GetFieldOperatorDisplayValue. Equals is an exact, case-sensitive match
		/// against the current resource strings. Unrecognised text falls back to
		/// FieldOperator.Equal.
		/// </summary>
		public FieldOperator GetFieldOperatorValue(string fieldOperator)
		{
			if (fieldOperator.Equals(Properties.Resources.Contains))
				return FieldOperator.Contains;
			else
			if (fieldOperator.Equals(Properties.Resources.Equal))
				return FieldOperator.Equal;
			else
			if (fieldOperator.Equals(Properties.Resources.GreaterThan))
				return FieldOperator.GreaterThan;
			else
			if (fieldOperator.Equals(Properties.Resources.LessThan))
				return FieldOperator.LessThan;
			else
			if (fieldOperator.Equals(Properties.Resources.Like))
				return FieldOperator.Like;
			else
			if (fieldOperator.Equals(Properties.Resources.Occured))
				return FieldOperator.Occured;
			else
				return FieldOperator.Equal;
		}

		// Returns the line link operator display value
		public string GetLineLinkOperatorDisplayValue(LineLinkOperator lineLinkOperator)
		{
			switch (lineLinkOperator)
			{
				case LineLinkOperator.And:
					return Properties.Resources.And;
				case LineLinkOperator.Or:
					return Properties.Resources.Or;
				case LineLinkOperator.AndNot:
					return Properties.Resources.AndNot;
				case LineLinkOperator.OrNot:
					return Properties.Resources.OrNot;
				default:
					return "";
			}
		}

		/// <summary>
		/// Reverse of GetLineLinkOperatorDisplayValue. Unmatched text yields the enum value -1
		/// instead of throwing.
		/// </summary>
		public LineLinkOperator GetLineLinkOperatorValue(string lineLinkOperator)
		{
			if (lineLinkOperator.Equals(Properties.Resources.And))
				return LineLinkOperator.And;
			else
			if (lineLinkOperator.Equals(Properties.Resources.Or))
				return LineLinkOperator.Or;
			else
			if (lineLinkOperator.Equals(Properties.Resources.AndNot))
				return LineLinkOperator.AndNot;
			else
			if (lineLinkOperator.Equals(Properties.Resources.OrNot))
				return LineLinkOperator.OrNot;
			else
				return (LineLinkOperator)(-1);
		}

		#region SQL Queries

		public string GetActivityHistoryQuery()
		{
			// lparams and pparams are each joined twice: the _1 aliases follow PARENT_LOGON_ID and
			// PARENT_ID to the parent logon and parent process rows. The WHERE clause keeps only
			// events that have a non-empty LOGON_KEY, PROCESS_KEY or OTHERS.
			return "SELECT     EVENTS.TYPE, EVENTS.EVENT_DATE, EVENTS.EVENT_TIME, EVENTS.COMPUTER, EVENTS.EVENTID, EVENTS.SELMID,   EVENTS.LOGON_KEY, EVENTS.PROCESS_KEY, EVENTS.RESOURCE_NAME, EVENTS.RESOURCE_TYPE, EVENTS.OTHERS,   EVENTS.USERNAME, EVENTS.IN_WORK_HOURS, EVENTS.RULE_NAME, EVENTS.SOURCE, EVENTS.CATEGORY,    lparams.USER_NAME AS USER_NAME, lparams.[DOMAIN] AS DOMAIN, lparams_1.USER_NAME AS PARENT_USER_NAME,   lparams_1.[DOMAIN] AS PARENT_DOMAIN, pparams.FILE_NAME AS FILE_NAME, pparams_1.FILE_NAME AS PARENT_FILE_NAME,   descriptions_alternative.DESCRIPTION FROM         lparams LEFT OUTER JOIN   lparams lparams_1 ON lparams.PARENT_LOGON_ID = lparams_1.RAW_ID RIGHT OUTER JOIN   EVENTS LEFT OUTER JOIN   descriptions_alternative ON EVENTS.EVENTID = descriptions_alternative.EVENT_ID ON lparams.RAW_ID = EVENTS.LOGON_KEY LEFT OUTER JOIN   pparams LEFT OUTER JOIN   pparams pparams_1 ON pparams.PARENT_ID = pparams_1.RAW_ID ON EVENTS.PROCESS_KEY = pparams.RAW_ID WHERE ((EVENTS.LOGON_KEY IS NOT NULL AND EVENTS.LOGON_KEY <> N'') OR   (EVENTS.PROCESS_KEY IS NOT NULL AND EVENTS.PROCESS_KEY <> N'') OR   (EVENTS.OTHERS IS NOT NULL AND EVENTS.OTHERS <> N''))";
		}

		public string GetDeletePParamsQuery()
		{
			// Deletes process rows that no event references, but only when STATE is not 0. The IS
			// NOT NULL filter matters because a NULL in a NOT IN list makes the condition unknown,
			// and then no rows would be deleted.
			return "DELETE FROM pparams WHERE (RAW_ID NOT IN (SELECT     events.PROCESS_KEY FROM          events WHERE events.PROCESS_KEY IS NOT NULL)) AND (STATE <> 0)";
		}

		public string GetDeleteLParamsQuery()
		{
			// Logon counterpart of GetDeletePParamsQuery. It uses events.LOGON_KEY and the same
			// NULL exclusion and STATE condition.
			return "DELETE FROM lparams WHERE (RAW_ID NOT IN (SELECT     events.LOGON_KEY FROM          events WHERE events.LOGON_KEY IS NOT NULL)) AND (STATE <> 0)";
		}

		public string GetDeleteMessageQuery()
		{
			// Deletes every row of MESSAGES, with no condition.
			return "DELETE FROM MESSAGES";
		}

		public string GetDeleteLogStatsQuery()
		{
			return "DELETE FROM LOG_STATS";
		}

		#endregion

		/// <summary>
		/// Lists facility display texts in loaded order, so a position in this list matches the
		/// code that GetFacilityDisplayValue resolves.
		/// </summary>
		public ArrayList GetFacitiltyValues()
		{
			ArrayList result = new ArrayList();
			foreach (FacilityData item in facilityTable)
			{
				result.Add(item.DisplayValue);
			}
			return result;
		}

		/// <summary>
		/// Lists severity display texts in loaded order, matching the positions used by
		/// GetSeverityDisplayValue.
		/// </summary>
		public ArrayList GetSeverityValues()
		{
			ArrayList result = new ArrayList();
			foreach (SeverityData item in severityTable)
			{
				result.Add(item.DisplayValue);
			}
			return result;
		}

        #endregion
    }
}
