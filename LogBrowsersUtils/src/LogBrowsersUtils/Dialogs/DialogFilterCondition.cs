/*
 * A modal form that lets the user build one filter condition: pick a field from either the log
 * type's standard column headers or the extended tags, choose an operator, and enter a value. The
 * caller sets IsExtendedField before FieldName, because the name is looked up in the list that
 * flag selects, and also sets FieldOperator and Value; the Load handler then restores that state
 * into the controls. Selecting a standard column refills the operator combo and picks the value
 * editor by log type and field name, and choosing an operator can swap the editor again. Clicking
 * OK copies the selection back into the fields that the properties expose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GarreNo;
using LogBrowsersUtils.Properties;
using MultipleControls;
using Sp;
using selmcrmi;
using ExtTags = selmcrmi.ExtTagsSettings;
using Filters = selmcrmi.FiltersSettings;
using LogType = selmcrmi.DbStructure.LogType;

namespace LogBrowsersUtils.Dialogs
{
	/// <summary>
	/// Class that will provide a dialog for the user to create a filter condition.
	/// </summary>
	public class DialogFilterCondition : Form
	{
		#region Data Memebers

		private IContainer components;			// Required designer variable.
		/// <summary>
		/// Created on the first GetExtTagsList call and reused afterwards; GetCategoryList builds
		/// its own gateway instead.
		/// </summary>
		private DatabaseGateway databaseGateway;
		private CrmiGateway crmiGateway;

		private LogType logType;
		/// <summary>
		/// The constructor drops the last column header when the requested column group equals this
		/// value.
		/// </summary>
		private int actColumnType = 3;
		private int columnType;

		/// <summary>
		/// Standard fields for the log type, taken from CrmiGateway; listViewIndex points into this
		/// list while isExtended is false.
		/// </summary>
		private List<ColumnHeaderItem> columnList;
		/// <summary>
		/// Tag list shown in extended mode: the XML tags plus database tags with new hashes, sorted
		/// by name.
		/// </summary>
		private List<ExtTags.ExtTagData> extTagsList = new List<ExtTags.ExtTagData>();
		/// <summary>
		/// Tags read from the XML file; it starts empty so the merge in GetExtTagsList still runs
		/// when loading fails.
		/// </summary>
		private List<ExtTags.ExtTagData> xmlExtTagsList = new List<ExtTags.ExtTagData>();
		/// <summary>
		/// These value lists are filled the first time their field is selected and reused for the
		/// life of the dialog.
		/// </summary>
		private ArrayList categoryList;
		private ArrayList facilityList;
		private ArrayList severityList;
		private string tableName;

		private bool useBackupDatabase;
		private bool isSecurity;
		private bool isExtended;

		private Filters.FieldOperator fieldOperator;
		/// <summary>
		/// Position of the chosen field in columnList or extTagsList, depending on isExtended;
		/// defaults to 0.
		/// </summary>
		private int listViewIndex;
		private string fieldValue;
		/// <summary>
		/// Prefix being searched; listView_SearchForVirtualItem sets it before FindColumn and
		/// FindExtTag read it.
		/// </summary>
		private string textToFind;

		private Button btnCancel;
		private Button btnOk;
		private ImageList imageList;
		private Label lblFieldValue;
		private ComboBox cbFieldOperator;
		private Label lblFieldOperator;
		private GroupBox groupBox3;
		/// <summary>
		/// Selects the rbExtendedGroup's mode.
		/// </summary>
		public RadioButton rbExtendedGroup;
		private RadioButton rbStandardGroup;
		private ListView listView;
		private Label label1;
		private MultipleControl multipleControl;

		#endregion Data Memebers

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="logType">Type of the active log.</param>
		/// <param name="isSecurity">True; if log type SEL_EVENT, otherwsie false.</param>
		/// <param name="columnType">Type of the column group.</param>
		/// <param name="tableName">Name of the active table.</param>
		/// <param name="useBackupDatabase">True; if using backup database, otherwise false.</param>
		public DialogFilterCondition(LogType logType, bool isSecurity, int columnType, string tableName, bool useBackupDatabase)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.logType = logType;
			this.columnType = columnType;
			this.tableName = tableName;
			this.useBackupDatabase = useBackupDatabase;
			this.isSecurity = isSecurity;
			try
			{
				// The column headers depend on the log type handed to the gateway; a failure here
				// is logged and swallowed.
				crmiGateway = new CrmiGateway(logType);										// create an instance of the crmiGateway
				columnList = crmiGateway.GetColumnHeaderList(columnType);					// retrieve the columnList

				// if displaying the column group 3
				if (columnType == actColumnType)											
				{
					columnList.RemoveAt(columnList.Count - 1);								// remove the last column header
				}
			}
			catch (Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Alert, "Exception: {0}", e.Message);
			}
		}


		#region Properties

		/// <summary>
		/// Gets/sets displayed field name in the listview.
		/// </summary>
		public string FieldName
		{
			get
			{
				// Chooses the list by the standard radio button; Load and the OK handler keep that
				// button in step with isExtended.
				if (rbStandardGroup.Checked)
				{
					return columnList[listViewIndex].Text;
				}
				else
				{
					return extTagsList[listViewIndex].Name;
				}
			}
			set
			{
				// Searches the list chosen by isExtended, so IsExtendedField must be set first; an
				// unknown name selects index 0.
				listViewIndex = GetFieldNameIndex(value);
			}
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		public string Index
		{
			get
			{
				if (isExtended)
				{
					// Extended tags are identified by their hash, while standard fields have none.
					return extTagsList[listViewIndex].Hash;
				}
				else
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Gets the field id.
		/// </summary>
		public string FieldId
		{
			// Only standard columns carry an Id.
			get { return isExtended ? "" : columnList[listViewIndex].Id; }
		}

		/// <summary>
		/// Gets/sets the <see cref="FieldOperator"/>.
		/// </summary>
		public Filters.FieldOperator FieldOperator
		{
			get { return fieldOperator; }
			set { fieldOperator = value; }
		}

		/// <summary>
		/// Gets/sets the <see cref="Value"/>.
		/// </summary>
		public string Value
		{
			get { return fieldValue; }
			set { fieldValue = value; }
		}

		/// <summary>
		/// Gets/sets <see cref="IsExtendedField"/>.
		/// </summary>
		public bool IsExtendedField
		{
			get { return isExtended; }
			set
			{
				isExtended = value;
				// Loading here fills extTagsList before the FieldName setter searches it; setting
				// false leaves both lists as they are.
				if (isExtended)
				{
					GetExtTagsFromXml();
					GetExtTagsList();
				}
			}
		}
		#endregion 

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogFilterCondition));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.lblFieldValue = new System.Windows.Forms.Label();
			this.cbFieldOperator = new System.Windows.Forms.ComboBox();
			this.lblFieldOperator = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.rbExtendedGroup = new System.Windows.Forms.RadioButton();
			this.rbStandardGroup = new System.Windows.Forms.RadioButton();
			this.listView = new System.Windows.Forms.ListView();
			this.label1 = new System.Windows.Forms.Label();
			this.multipleControl = new MultipleControls.MultipleControl();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			this.imageList.Images.SetKeyName(5, "");
			// 
			// lblFieldValue
			// 
			resources.ApplyResources(this.lblFieldValue, "lblFieldValue");
			this.lblFieldValue.Name = "lblFieldValue";
			// 
			// cbFieldOperator
			// 
			resources.ApplyResources(this.cbFieldOperator, "cbFieldOperator");
			this.cbFieldOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFieldOperator.FormattingEnabled = true;
			this.cbFieldOperator.Name = "cbFieldOperator";
			this.cbFieldOperator.SelectedIndexChanged += new System.EventHandler(this.cbFieldOperator_SelectedIndexChanged);
			// 
			// lblFieldOperator
			// 
			resources.ApplyResources(this.lblFieldOperator, "lblFieldOperator");
			this.lblFieldOperator.Name = "lblFieldOperator";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.rbExtendedGroup);
			this.groupBox3.Controls.Add(this.rbStandardGroup);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// rbExtendedGroup
			// 
			resources.ApplyResources(this.rbExtendedGroup, "rbExtendedGroup");
			this.rbExtendedGroup.Name = "rbExtendedGroup";
			this.rbExtendedGroup.CheckedChanged += new System.EventHandler(this.rbExtendedGroup_CheckedChanged);
			// 
			// rbStandardGroup
			// 
			resources.ApplyResources(this.rbStandardGroup, "rbStandardGroup");
			this.rbStandardGroup.Checked = true;
			this.rbStandardGroup.Name = "rbStandardGroup";
			this.rbStandardGroup.TabStop = true;
			this.rbStandardGroup.CheckedChanged += new System.EventHandler(this.rbStandardGroup_CheckedChanged);
			// 
			// listView
			// 
			resources.ApplyResources(this.listView, "listView");
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.ShowItemToolTips = true;
			this.listView.SmallImageList = this.imageList;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.List;
			this.listView.VirtualMode = true;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
			this.listView.SearchForVirtualItem += new System.Windows.Forms.SearchForVirtualItemEventHandler(this.listView_SearchForVirtualItem);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// multipleControl
			// 
			resources.ApplyResources(this.multipleControl, "multipleControl");
			this.multipleControl.Name = "multipleControl";
			this.multipleControl.SelectedControl = MultipleControls.ControlType.EditBox;
			this.multipleControl.SelectedIndex = -1;
			this.multipleControl.Value = "";
			// 
			// DialogFilterCondition
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.multipleControl);
			this.Controls.Add(this.lblFieldValue);
			this.Controls.Add(this.cbFieldOperator);
			this.Controls.Add(this.lblFieldOperator);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogFilterCondition";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DialogFilterCondition_Load);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region Private Methods

		#region Support for crmi
		/// <summary>
		/// Gets the image index.
		/// </summary>
		/// <param name="fieldName">Name of the field.</param>
		/// <returns>Index of the image in the image list.</returns>
		private int GetColumnImageIndex(string fieldName)
		{
			// Picks the list icon for a field: date fields map to 0, time fields to 1, the listed
			// id, port, status and pid fields to 2, anything else to 3. For example Syslog with
			// SOURCE_PID gives 2, and an unknown name or log type gives 3.
			switch (logType)
			{
				case LogType.WindowsEvents:		// 1
					switch (fieldName)
					{
						case "EVENT_DATE":
							return 0;
						case "EVENT_TIME":
							return 1;
						case "EVENTID":
							return 2;
						default:
							return 3;
					}
				case LogType.W3CELFF:			// 3
					switch (fieldName)
					{
						case "DATE":
							return 0;
						case "TIME":
							return 1;
						case "S-PORT":
						case "SC-STATUS":
							return 2;
						default:
							return 3;
					}
				case LogType.Syslog:			// 2
					switch (fieldName)
					{
						case "DATE":
							return 0;
						case "TIME":
							return 1;
						case "SOURCE_PID":
							return 2;
						default:
							return 3;
					}
				default:
					return 3;
			}
		}

		/// <summary>
		/// Gets the tags tablename.
		/// </summary>
		private string GetTagsTableName()
		{
			// Table queried for extended tags by GetExtTagsList; only WindowsEvents names one.
			switch (logType)
			{
				case LogType.WindowsEvents:
					return "TAGS";
				default:
					return "";
			}
		}

		/// <summary>
		/// Each case picks the value editor and adds the operators that fit the field; the caller
		/// has already cleared cbFieldOperator and selects its first entry afterwards. Fields not
		/// listed get SetDefaultControl.
		/// </summary>
		private void SetControlForWindowsEvents(string fieldName)
		{
			switch(fieldName)
			{
				case "EVENT_DATE":
					multipleControl.SelectedControl = ControlType.DatePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					cbFieldOperator.Items.Add(Resources.Occured);
					break;

				case "EVENT_TIME":
					multipleControl.SelectedControl = ControlType.TimePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;

				case "TYPE":
					multipleControl.SelectedControl = ControlType.ComboBox;
					// TYPE, PC_ALERT_LEVEL and IN_WORK_HOURS fetch their value table from the
					// gateway on every selection, unlike CATEGORY, which is cached.
					multipleControl.Items = crmiGateway.GetTypesTable();
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;

				case "PC_ALERT_LEVEL":
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = crmiGateway.GetPcAlertLevelTable();
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;
				
				case "IN_WORK_HOURS":
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = crmiGateway.GetInWorkHoursTable();
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;

				case "EVENTID":
					multipleControl.SelectedControl = ControlType.EditBox;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;

				case "CATEGORY":
					// The active table is queried only once; later selections reuse categoryList.
					if (categoryList == null)
					{
						GetCategoryList();
					}
					multipleControl.SelectedControl = ControlType.EditComboBox;
					multipleControl.Items = categoryList;
					// An empty category list leaves SelectedIndex untouched, since index 0 would
					// not exist.
					if (categoryList.Count > 0)
					{
						multipleControl.SelectedIndex = 0;
					}
					cbFieldOperator.Items.Add(Resources.Equal);
					break;
				
				default:
					SetDefaultControl();
					break;
			}
		}

		/// <summary>
		/// W3C fields follow the Windows events pattern; S-PORT and SC-STATUS get a text box with
		/// comparison operators.
		/// </summary>
		private void SetControlsForW3CELFF(string fieldName)
		{
			switch (fieldName)
			{
				case "DATE":
					multipleControl.SelectedControl = ControlType.DatePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					cbFieldOperator.Items.Add(Resources.Occured);
					break;

				case "TIME":
					multipleControl.SelectedControl = ControlType.TimePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;

				case "S-PORT":
					multipleControl.SelectedControl = ControlType.EditBox;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;

				case "SC-STATUS":
					multipleControl.SelectedControl = ControlType.EditBox;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;

				case "PC_ALERT_LEVEL":
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = crmiGateway.GetPcAlertLevelTable();
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;

				default:
					SetDefaultControl();
					break;
			}
		}
		
		/// <summary>
		/// For Syslog fields, the FACILITY and SEVERITY value lists come from the gateway once and
		/// are then cached.
		/// </summary>
		private void SetControlsForSyslog(string fieldName)
		{
			switch (fieldName)
			{
				case "DATE":
					multipleControl.SelectedControl = ControlType.DatePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					cbFieldOperator.Items.Add(Resources.Occured);
					break;
				
				case "TIME":
					multipleControl.SelectedControl = ControlType.TimePicker;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;
				
				case "SOURCE_PID":
					multipleControl.SelectedControl = ControlType.EditBox;
					cbFieldOperator.Items.Add(Resources.Equal);
					cbFieldOperator.Items.Add(Resources.LessThan);
					cbFieldOperator.Items.Add(Resources.GreaterThan);
					break;
				
				case "FACILITY":
					if (facilityList == null)
					{
						facilityList = crmiGateway.GetFacitiltyValues();
					}
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = facilityList;
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;
				
				case "SEVERITY":
					if (severityList == null)
					{
						severityList = crmiGateway.GetSeverityValues();
					}
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = severityList;
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;

				case "PC_ALERT_LEVEL":
					multipleControl.SelectedControl = ControlType.ComboBox;
					multipleControl.Items = crmiGateway.GetPcAlertLevelTable();
					multipleControl.SelectedIndex = 0;
					cbFieldOperator.Items.Add(Resources.Equal);
					break;

				default:
					SetDefaultControl();
					break;
			}
		}
		#endregion

		/// <summary>
		/// Entry point for a newly selected standard field: clears the operators, lets the log-type
		/// helper refill them and set the editor, then selects the first operator. Setting
		/// SelectedIndex raises cbFieldOperator_SelectedIndexChanged, which may swap the date
		/// editor.
		/// </summary>
		private void SetContolForListView(string fieldName)
		{
			cbFieldOperator.Items.Clear();

			switch (logType)
			{
				case LogType.WindowsEvents:		// 1
					SetControlForWindowsEvents(fieldName);
					break;
				
				case LogType.W3CELFF:			// 3
					SetControlsForW3CELFF(fieldName);
					break;
				
				case LogType.Syslog:			// 2
					SetControlsForSyslog(fieldName);
					break;
				
				default:
					SetDefaultControl();
					break;
			}
			cbFieldOperator.SelectedIndex = 0;
		}

		/// <summary>
		/// Sets a text box with Equal, Like and Contains for unlisted fields, unknown log types and
		/// all extended tags; it clears the operators itself because it is also called outside
		/// SetContolForListView.
		/// </summary>
		private void SetDefaultControl()
		{
			multipleControl.SelectedControl = ControlType.EditBox;
			multipleControl.Value = "";
			cbFieldOperator.Items.Clear();
			cbFieldOperator.Items.Add(Resources.Equal);
			cbFieldOperator.Items.Add(Resources.Like);
			cbFieldOperator.Items.Add(Resources.Contains);
			cbFieldOperator.SelectedIndex = 0;
		}

		/// <summary>
		/// Reacts to an operator only for each log type's date field: Occured turns the editor into
		/// a list of relative periods, and any other operator restores the date picker. Other
		/// fields and log types keep their editor.
		/// </summary>
		private void SetControlForFieldOperator(string fieldName, string fieldOperator)
		{
			switch (logType)
			{
				case LogType.WindowsEvents:
					if (fieldName.Equals("EVENT_DATE"))
					{
						if (fieldOperator.Equals(Resources.Occured))
						{
							SetDateOccuredValues();
						}
						else
						{
							multipleControl.SelectedControl = ControlType.DatePicker;
						}
					}
					break;
				
				case LogType.W3CELFF:
					if (fieldName.Equals("DATE"))
					{
						if (fieldOperator.Equals(Resources.Occured))
						{
							SetDateOccuredValues();
						}
						else
						{
							multipleControl.SelectedControl = ControlType.DatePicker;
						}
					}
					break;
				
				case LogType.Syslog:
					if (fieldName.Equals("DATE"))
					{
						if (fieldOperator.Equals(Resources.Occured))
						{
							SetDateOccuredValues();
						}
						else
						{
							multipleControl.SelectedControl = ControlType.DatePicker;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Replaces the date picker with a fixed list of five relative periods and selects the
		/// first.
		/// </summary>
		private void SetDateOccuredValues()
		{
			multipleControl.SelectedControl = ControlType.ComboBox;
			ArrayList dateList = new ArrayList();
			dateList.Add(Resources.Today);
			dateList.Add(Resources.Yesterday);
			dateList.Add(Resources.Last30Days);
			dateList.Add(Resources.ThisMonth);
			dateList.Add(Resources.LastMonth);
			multipleControl.Items = dateList;
			multipleControl.SelectedIndex = 0;
		}


		/// <summary>
		/// Gets the category list.
		/// </summary>
		private void GetCategoryList()
		{
			// Collects distinct, trimmed CATEGORY values from the active table in the query's sort
			// order; field 1 is the first selected column.
			categoryList = new ArrayList();
			DatabaseGateway dbGateway = new DatabaseGateway(useBackupDatabase);
			dbGateway.ExecuteSql("select distinct CATEGORY from " + tableName + " order by CATEGORY");
			for (int i = 0; i < dbGateway.ItemCount; i++)
			{
				dbGateway.EnsureItemExist(i);
				categoryList.Add(((string)dbGateway.GetFieldValue(i, 1)).Trim());
			}
		}

		/// <summary>
		/// Finds the hash.
		/// </summary>
		/// <param name="hash">The hash.</param>
		/// <returns>true; if found the hash, otherwise false</returns>
		private bool FindHash(string hash)
		{
			// Case-insensitive linear scan over extTagsList, which at this point holds the XML
			// tags and any database tags already added.
			for (int i = 0; i < extTagsList.Count; i++)
			{
				if (String.Compare(extTagsList[i].Hash, hash, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the ext tags from XML file.
		/// </summary>
		private void GetExtTagsFromXml()
		{
			// A load failure is logged and xmlExtTagsList keeps its previous contents.
			try
			{
				ExtTags.ExtTagsManager extTagsManager = new ExtTags.ExtTagsManager();
				xmlExtTagsList = extTagsManager.LoadExtTags();
			}
			catch (Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Alert, e.Message);
			}
		}

		/// <summary>
		/// Gets the ext tag list.
		/// </summary>
		private void GetExtTagsList()
		{
			// Rebuilds extTagsList on every call. Example: if XML holds a tag with hash AB, a
			// database row with hash ab is skipped as a duplicate, and a row with an empty name is
			// dropped.
			if (databaseGateway == null)
			{
				databaseGateway = new DatabaseGateway(useBackupDatabase);
			}

			try
			{
				// If the query throws, the catch runs before Clear, so the previous list stays
				// intact.
				databaseGateway.ExecuteSql("SELECT DISTINCT NAME, TAG_ID FROM " + GetTagsTableName() + " ORDER BY NAME");
				extTagsList.Clear();
				extTagsList.AddRange(xmlExtTagsList);

				for (int i = 0; i < databaseGateway.ItemCount; i++)
				{
					databaseGateway.EnsureItemExist(i);
					ExtTags.ExtTagData extTagData = new ExtTags.ExtTagData();
					// Fields are read by their position in the SELECT: 1 is NAME and 2 is TAG_ID.
					extTagData.Hash = (string)databaseGateway.GetFieldValue(i, 2);
					extTagData.Name = (string)databaseGateway.GetFieldValue(i, 1);
					// Skipping known hashes lets XML tags win over database tags and also drops
					// repeated hashes within the query result.
					if (extTagData.Name.Length > 0 && !FindHash(extTagData.Hash))
					{
						extTagsList.Add(extTagData);
					}
				}

				// Sorting after the merge orders XML and database tags together by name through
				// CompareExtTags.
				extTagsList.Sort(CompareExtTags);
			}
			catch (Exception e)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Alert, "Exception: {0}", e.Message);
			}
		}

		/// <summary>
		/// Gets the index of the selected item in the combox box depending on the field name.
		/// We cannot base the index on the fieldName because it is localized string.
		/// </summary>
		/// <param name="fieldName">Field name of the selected item.</param>
		/// <returns>Index of the selected item in the list.</returns>
		private int GetFieldNameIndex(string fieldName)
		{
			// Uses an exact, case-sensitive match on the display text; the first match wins, and
			// no match falls back to the first item.
			if (!isExtended)
			{
				for (int i = 0; i < columnList.Count; i++)
				{
					if (columnList[i].Text.Equals(fieldName))
					{
						return i;
					}
				}
			}
			else
			{
				for (int i = 0; i < extTagsList.Count; i++)
				{
					if (extTagsList[i].Name.Equals(fieldName))
					{
						return i;
					}
				}
			}
			return 0;
		}

		private void DialogFilterCondition_Load(object sender, EventArgs e)
		{
			// Extended tags are offered only when the dialog was opened with isSecurity.
			if (isSecurity)
			{
				rbExtendedGroup.Enabled = true;
			}
			else
			{
				rbExtendedGroup.Enabled = false;
			}

			// Checking the extended button here fires its handler, which reloads the tags and
			// selects item 0; the lines below then replace that selection with listViewIndex.
			rbExtendedGroup.Checked = isExtended;
			
			// set the virtual list size
			if (isExtended)
			{
				listView.VirtualListSize = extTagsList.Count;
			}
			else
			{
				listView.VirtualListSize = columnList.Count;

			}

			// Adding the index raises SelectedIndexChanged, which for standard fields refills the
			// operator list; that has to happen before the stored operator is selected below.
			if (listView.VirtualListSize > 0)
			{
				listView.SelectedIndices.Clear();
				listView.SelectedIndices.Add(listViewIndex);
				listView.EnsureVisible(listViewIndex);
			}
			listView.Refresh();

			// set cbFieldOperator
			cbFieldOperator.SelectedItem = crmiGateway.GetFieldOperatorDisplayValue(fieldOperator);
			
			// set the value
			if (Value != null)
			{
				// Applied last, so the editor chosen for the field and operator is already in
				// place when the value is set.
				multipleControl.Value = Value;
			}

			// set the active control
			this.ActiveControl = this.listView;
		}

		/// <summary>
		/// Virtual mode requests each row here; every request gets an item, blank when the index is
		/// out of range.
		/// </summary>
		private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			e.Item = new ListViewItem("");
			try
			{
				// check that the index is not negative
				if (e.ItemIndex >= 0)
				{
					if (!isExtended)
					{
						if (e.ItemIndex < columnList.Count)
						{
							e.Item.Text = columnList[e.ItemIndex].Text;
							// GetFieldName turns the displayed text into the field name that
							// GetColumnImageIndex switches on.
							e.Item.ImageIndex = GetColumnImageIndex(crmiGateway.GetFieldName(e.Item.Text));
						}
					}
					else
					{
						if (e.ItemIndex < extTagsList.Count)
						{
							e.Item.Text = extTagsList[e.ItemIndex].Name.Trim();
							// An empty name matches no case, so every extended tag gets icon 3.
							e.Item.ImageIndex = GetColumnImageIndex("");
						}
					}
					e.Item.ToolTipText = e.Item.Text;
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogEntry(LANDETROLogType.Alert, "Exception: {0}", ex.Message);
			}
		}

		private void rbExtendedGroup_CheckedChanged(object sender, EventArgs e)
		{
			if (rbExtendedGroup.Checked)
			{
				// The XML file is read only while no XML tags are loaded, but the database is
				// queried on every switch to extended mode.
				if (xmlExtTagsList.Count == 0)
				{
					GetExtTagsFromXml();												// get the ext tags from the XML file
				}
				GetExtTagsList();														// get the ext tags from the database
				isExtended = true;
				listView.SelectedIndices.Clear();										// clear the selected items
				// Resetting the size to 0 first makes the control discard its current rows even
				// when the new count equals the old one.
				listView.VirtualListSize = 0;
				listView.VirtualListSize = extTagsList.Count;							// set the size of the listview
				if (listView.VirtualListSize > 0)
				{
					listView.SelectedIndices.Add(0);									// select the first item
				}
				listView.Refresh();
				// listView_SelectedIndexChanged ignores extended mode, so the editor and operators
				// are reset here explicitly.
				SetDefaultControl();													// set the default control
			}
		}

		private void rbStandardGroup_CheckedChanged(object sender, EventArgs e)
		{
			if (rbStandardGroup.Checked)
			{
				isExtended = false;
				listView.SelectedIndices.Clear();		// clear the selected items
				listView.VirtualListSize = 0;
				listView.VirtualListSize = columnList.Count;
				// Adding index 0 raises SelectedIndexChanged, which sets the editor and operators
				// for the first column.
				listView.SelectedIndices.Add(0);
				listView.Refresh();
			}
		}
		/// <summary>
		/// Only standard fields change the editor; extended tags keep the default text box set when
		/// that mode was chosen.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listView.SelectedIndices.Count > 0)
			{
				if (this.rbStandardGroup.Checked)
				{
					SetContolForListView(crmiGateway.GetFieldName(columnList[listView.SelectedIndices[0]].Text));
				}
			}
		}

		private void cbFieldOperator_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Runs whenever the operator changes, including the programmatic selections in
			// SetContolForListView and Load, and reads the first selected row.
			if (!isExtended)	// do not if ext tags selected, all ext tags are in string values
			{
				SetControlForFieldOperator(crmiGateway.GetFieldName(columnList[listView.SelectedIndices[0]].Text), (string)cbFieldOperator.SelectedItem);
			}
		}

		/// <summary>
		/// The button's DialogResult closes the form after this runs; with no row selected, the
		/// previously set field, operator and value are kept.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (listView.SelectedIndices.Count > 0)
			{
				isExtended = rbExtendedGroup.Checked;
				listViewIndex = listView.SelectedIndices[0];
				// The displayed operator text is converted back to its FieldOperator value.
				fieldOperator = crmiGateway.GetFieldOperatorValue((string)cbFieldOperator.SelectedItem);
				fieldValue = multipleControl.Value;
			}
		}

		/// <summary>
		/// Handles typed prefix searches by looking from StartIndex to the end, then wrapping to
		/// the start. Example: with rows Date, Time, Type, StartIndex 2 and text d, nothing matches
		/// from 2, so the wrap returns 0.
		/// </summary>
		private void listView_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
		{
			if (e.IsTextSearch)
			{
				// Has to be set before FindIndex, since the predicates read it.
				textToFind = e.Text;
				if (!rbExtendedGroup.Checked)
				{
					e.Index = columnList.FindIndex(e.StartIndex, FindColumn);
					if (e.Index == -1)
					{
						e.Index = columnList.FindIndex(FindColumn);
					}
				}
				else
				{
					e.Index = extTagsList.FindIndex(e.StartIndex, FindExtTag);
					if (e.Index == -1)
					{
						e.Index = extTagsList.FindIndex(FindExtTag);
					}
				}
			}
		}

		private bool FindColumn(ColumnHeaderItem columnHeader)
		{
			// Case-insensitive prefix match; a null culture means the current culture is used.
			return columnHeader.Text.StartsWith(textToFind, true, null);
		}

		private bool FindExtTag(ExtTags.ExtTagData extTag)
		{
			return extTag.Name.StartsWith(textToFind, true, null);
		}
		#endregion	// Private Methods

		#region Delegates

		/// <summary>
		/// Comparison for List.Sort: a null first argument orders before, a null second argument
		/// after, and otherwise names compare with string.CompareTo, which is culture-sensitive.
		/// </summary>
		private int CompareExtTags(ExtTags.ExtTagData x, ExtTags.ExtTagData y)
		{
			if(x == null)
			{
				return -1;
			}

			if(y == null)
			{
				return 1;
			}

			return x.Name.CompareTo(y.Name);
		}
		#endregion
	}
}
