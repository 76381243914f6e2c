/*
 * Shows a list of colour filter rules, lets the user add, edit, delete and reorder them, and saves
 * the changes through a CrmiGateway. The list view runs in virtual mode and draws each row from
 * the in-memory colorFilters list, which starts as clones of the filters passed in. Each edit is
 * recorded in one of three pending queues (add, update, remove). Apply or OK sends the queues to
 * the gateway in SetColors and then raises OnReloadColorFilters so subscribers can reload the
 * rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CommonUtils.PropertyPage;
using FilterModuleWrapper;
using GarreNo;
using selmcrmi;
using selmcrmi.DbStructure;
using static selmcrmi.FiltersSettings;

namespace LogBrowsersUtils.Dialogs
{
	public class DialogAdvancedColorFilter : PropertyPageBase
	{
		/// <summary>
		/// Pending queues: new rules not yet saved, saved rules whose name, condition or Index
		/// changed, and saved rules to delete. A rule in the add queue is never also put in the
		/// update queue, because saving the new rule already carries its current state.
		/// </summary>
		private List<Filter> colorFiltersToAdd = new List<Filter>();
		private List<Filter> colorFiltersToUpdate = new List<Filter>();
		private List<Filter> colorFiltersToRemove = new List<Filter>();
		/// <summary>
		/// Rules in display order. The list view row i always shows colorFilters[i], and Index
		/// holds the 1-based position.
		/// </summary>
		private List<Filter> colorFilters = new List<Filter>();
		private IContainer components;
		private TabPage tabPage;
		/// <summary>
		/// Passed on to every DialogColorFilterCondition opened from this page.
		/// </summary>
		private string extTagField = "";
		private PropertyPageHeader propertyPageHeader1;
		private Button btnDelete;
		private Button btnEdit;
		private Button btnAdd;
		private Button btnUp;
		private Button btnDown;
		private ListView listView;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderPriority;
		private DialogAdvancedColorFilter.DelegateReloadColorFilters reloadColorFilters;
		private int columnType;
		private LogType logType;
		private CrmiGateway crmiGateway;

		public string ExtTagField
		{
			get
			{
				return this.extTagField;
			}
			set
			{
				this.extTagField = value;
			}
		}

		/// <summary>
		/// The Synchronized accessors lock on this instance while a handler is added or removed.
		/// </summary>
		public event DialogAdvancedColorFilter.DelegateReloadColorFilters OnReloadColorFilters
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.reloadColorFilters += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.reloadColorFilters -= value;
			}
		}

		/// <summary>
		/// InitializeComponent must run first, because AddColorFilterItems sets
		/// listView.VirtualListSize. The gateway must exist before it too, because the items are
		/// cloned through it. columnType and logType are only read later, by the Add and Edit
		/// handlers.
		/// </summary>
		public DialogAdvancedColorFilter(List<FilterWr> colorFilterList, int columnType, LogType logType)
		{
			this.InitializeComponent();
			this.crmiGateway = new CrmiGateway(logType);
			this.AddColorFilterItems(colorFilterList);
			this.columnType = columnType;
			this.logType = logType;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the single tab of the base property page and wires the handlers. This includes
		/// the base page's Apply and OK buttons. VirtualMode means rows come only from
		/// listView_RetrieveVirtualItem.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogAdvancedColorFilter));
			this.tabPage = new TabPage();
			this.listView = new ListView();
			this.columnHeaderName = new ColumnHeader();
			this.columnHeaderPriority = new ColumnHeader();
			this.btnUp = new Button();
			this.btnDown = new Button();
			this.btnDelete = new Button();
			this.btnEdit = new Button();
			this.btnAdd = new Button();
			this.propertyPageHeader1 = new PropertyPageHeader();
			this.tabProperties.SuspendLayout();
			this.tabPage.SuspendLayout();
			base.SuspendLayout();
			this.tabProperties.Controls.Add(this.tabPage);
			this.btnApply.Click += new EventHandler(this.btnApply_Click);
			this.btnOK.Click += new EventHandler(this.btnOk_Click);
			this.tabPage.Controls.Add(this.listView);
			this.tabPage.Controls.Add(this.btnUp);
			this.tabPage.Controls.Add(this.btnDown);
			this.tabPage.Controls.Add(this.btnDelete);
			this.tabPage.Controls.Add(this.btnEdit);
			this.tabPage.Controls.Add(this.btnAdd);
			this.tabPage.Controls.Add(this.propertyPageHeader1);
			componentResourceManager.ApplyResources(this.tabPage, "tabPage");
			this.tabPage.Name = "tabPage";
			this.tabPage.UseVisualStyleBackColor = true;
			this.listView.Columns.AddRange(new ColumnHeader[]
			{
				this.columnHeaderName,
				this.columnHeaderPriority
			});
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			componentResourceManager.ApplyResources(this.listView, "listView");
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = View.Details;
			this.listView.VirtualMode = true;
			this.listView.DoubleClick += new EventHandler(this.listView_DoubleClick);
			this.listView.SelectedIndexChanged += new EventHandler(this.listView_SelectedIndexChanged);
			this.listView.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
			componentResourceManager.ApplyResources(this.columnHeaderName, "columnHeaderName");
			componentResourceManager.ApplyResources(this.columnHeaderPriority, "columnHeaderPriority");
			componentResourceManager.ApplyResources(this.btnUp, "btnUp");
			this.btnUp.Name = "btnUp";
			this.btnUp.Click += new EventHandler(this.btnUp_Click);
			componentResourceManager.ApplyResources(this.btnDown, "btnDown");
			this.btnDown.Name = "btnDown";
			this.btnDown.Click += new EventHandler(this.btnDown_Click);
			componentResourceManager.ApplyResources(this.btnDelete, "btnDelete");
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
			componentResourceManager.ApplyResources(this.btnEdit, "btnEdit");
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			componentResourceManager.ApplyResources(this.btnAdd, "btnAdd");
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			componentResourceManager.ApplyResources(this.propertyPageHeader1, "propertyPageHeader1");
			this.propertyPageHeader1.Image = (Image)componentResourceManager.GetObject("propertyPageHeader1.Image");
			this.propertyPageHeader1.Name = "propertyPageHeader1";
			this.propertyPageHeader1.TabStop = false;
			base.AcceptButton = this.btnOK;
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.Name = "DialogAdvancedColorFilter";
			this.Load += new EventHandler(this.DialogAdvancedColorFilter_Load);
			this.tabProperties.ResumeLayout(false);
			this.tabPage.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Clones each incoming filter, taken from the wrapper's Tag, so that edits here do not
		/// touch the caller's objects until they are saved. It then sizes the virtual list to
		/// match.
		/// </summary>
		private void AddColorFilterItems(List<FilterWr> colorFilterList)
		{
			for (int i = 0; i < colorFilterList.Count; i++)
			{
				Filter filter = (Filter)colorFilterList[i].Tag;
				Filter item = this.crmiGateway.CloneFilter(filter, 0);
				this.colorFilters.Add(item);
			}
			this.listView.VirtualListSize = this.colorFilters.Count;
		}

		/// <summary>
		/// Matches by Id only and returns the first hit, or -1 if there is none.
		/// </summary>
		private int FindFilterInList(List<Filter> filterList, int filterId)
		{
			for (int i = 0; i < filterList.Count; i++)
			{
				if (filterList[i].Id == filterId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Runs deletes first, then updates, then adds. Each queue is cleared after it is sent, so
		/// a second Apply does not resend the same changes.
		/// </summary>
		private void SetColors()
		{
			foreach (Filter removed in this.colorFiltersToRemove)
			{
				this.crmiGateway.DeleteFilter(removed);
			}
			this.colorFiltersToRemove.Clear();
			foreach (Filter updated in this.colorFiltersToUpdate)
			{
				this.crmiGateway.UpdateFilter(updated);
			}
			this.colorFiltersToUpdate.Clear();
			foreach (Filter added in this.colorFiltersToAdd)
			{
				this.crmiGateway.AddFilter(added);
			}
			this.colorFiltersToAdd.Clear();
		}

		/// <summary>
		/// In virtual mode e.Item must be set on every call. If reading the rule fails, a blank
		/// item is still returned after the error is logged.
		/// </summary>
		private void listView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			ListViewItem listViewItem = new ListViewItem();
			try
			{
				if (e.ItemIndex >= 0)
				{
					Filter filter = this.colorFilters[e.ItemIndex];
					listViewItem.SubItems[0].Text = filter.Name;
					listViewItem.SubItems.Add(filter.Index.ToString());
					// filter.Color is read as a packed ARGB int and used as the row's text colour.
					listViewItem.ForeColor = Color.FromArgb(filter.Color);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError("Exeption: {0}", ex.Message);
			}
			e.Item = listViewItem;
		}

		/// <summary>
		/// Sets the button states. Example: with 3 rows and row 0 selected, Up is off and Down is
		/// on. With 1 row, both are off. If more than one row is selected, Up and Down are off but
		/// Edit and Delete stay on, and they act on the first selected index.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.listView.VirtualListSize > 0 && this.listView.SelectedIndices.Count > 0)
				{
					if (this.listView.SelectedIndices.Count == 1)
					{
						if (this.listView.SelectedIndices[0] == 0)
						{
							this.btnUp.Enabled = false;
							if (this.listView.SelectedIndices[0] == this.listView.VirtualListSize - 1)
							{
								this.btnDown.Enabled = false;
							}
							else
							{
								this.btnDown.Enabled = true;
							}
						}
						else if (this.listView.SelectedIndices[0] == this.listView.VirtualListSize - 1)
						{
							this.btnUp.Enabled = true;
							this.btnDown.Enabled = false;
						}
						else
						{
							this.btnUp.Enabled = true;
							this.btnDown.Enabled = true;
						}
					}
					else
					{
						this.btnUp.Enabled = false;
						this.btnDown.Enabled = false;
					}
					this.btnDelete.Enabled = true;
					this.btnEdit.Enabled = true;
				}
				else
				{
					this.btnDelete.Enabled = false;
					this.btnEdit.Enabled = false;
					this.btnUp.Enabled = false;
					this.btnDown.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError("Exeption: {0}", ex.Message);
			}
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			try
			{
				// With no selection, indexing SelectedIndices throws, and the exception is caught
				// and logged.
				if (this.listView.VirtualListSize > 0 && this.listView.SelectedIndices[0] >= 0)
				{
					this.btnEdit_Click(null, null);
				}
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError("Exeption: {0}", ex.Message);
			}
		}

		/// <summary>
		/// The new rule is bound to this column's group and marked as a colour rule. It is given
		/// one empty condition line for the dialog to fill in.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			DialogColorFilterCondition dialogColorFilterCondition = new DialogColorFilterCondition(this.columnType, this.logType, this.colorFiltersToAdd);
			dialogColorFilterCondition.ExtTagField = this.extTagField;
			dialogColorFilterCondition.Filter = new Filter();
			dialogColorFilterCondition.Filter.GroupId = this.columnType;
			dialogColorFilterCondition.Filter.IsColor = true;
			FilterLineCollection filterLineCollection = new FilterLineCollection();
			filterLineCollection.Add(new FilterLine());
			dialogColorFilterCondition.Filter.Lines = filterLineCollection;
			if (dialogColorFilterCondition.ShowDialog() == DialogResult.OK)
			{
				// A new rule goes last. With 3 rules it gets Index 4.
				dialogColorFilterCondition.Filter.Index = this.colorFilters.Count + 1;
				this.colorFilters.Add(dialogColorFilterCondition.Filter);
				this.listView.VirtualListSize++;
				this.listView.Refresh();
				this.colorFiltersToAdd.Add(dialogColorFilterCondition.Filter);
			}
			// Apply is enabled whether the dialog was accepted or cancelled.
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// Opens the condition dialog on the rule in the first selected row. The rule is queued for
		/// update only if it is not waiting in the add queue.
		/// </summary>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			DialogColorFilterCondition dialogColorFilterCondition = new DialogColorFilterCondition(this.columnType, this.logType, this.colorFiltersToAdd);
			dialogColorFilterCondition.ExtTagField = this.extTagField;
			dialogColorFilterCondition.Filter = this.colorFilters[this.listView.SelectedIndices[0]];
			if (dialogColorFilterCondition.ShowDialog() == DialogResult.OK && this.FindFilterInList(this.colorFiltersToAdd, dialogColorFilterCondition.Filter.Id) == -1)
			{
				this.colorFiltersToUpdate.Add(dialogColorFilterCondition.Filter);
			}
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// A rule that is still only in the add queue is simply dropped from that queue. A saved
		/// rule moves from the update queue to the remove queue.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			int selectedIndex = this.listView.SelectedIndices[0];
			Filter filter = this.colorFilters[selectedIndex];
			int addIndex = this.FindFilterInList(this.colorFiltersToAdd, filter.Id);
			if (addIndex >= 0)
			{
				this.colorFiltersToAdd.RemoveAt(addIndex);
			}
			else
			{
				this.colorFiltersToRemove.Add(filter);
				this.colorFiltersToUpdate.Remove(filter);
			}
			// VirtualListSize and colorFilters are both reduced by one, so the row count stays
			// equal to the list length.
			this.listView.VirtualListSize--;
			this.colorFilters.RemoveAt(selectedIndex);
			// Renumbers every remaining rule, e.g. deleting the 2nd of 4 turns Index 3,4 into 2,3.
			// Each renumbered saved rule is queued for update unless it is already queued.
			for (int i = 0; i < this.colorFilters.Count; i++)
			{
				this.colorFilters[i].Index = i + 1;
				if (this.FindFilterInList(this.colorFiltersToUpdate, this.colorFilters[i].Id) == -1 && this.FindFilterInList(this.colorFiltersToAdd, this.colorFilters[i].Id) == -1)
				{
					this.colorFiltersToUpdate.Add(this.colorFilters[i]);
				}
			}
			// Keeps the same position selected, so the next row moves under the cursor. If the
			// last row was deleted, the new last row is selected. If the list is now empty, every
			// action button is disabled.
			if (selectedIndex < this.listView.VirtualListSize)
			{
				this.listView.SelectedIndices.Clear();
				this.listView.SelectedIndices.Add(selectedIndex);
				this.btnEdit.Enabled = true;
				this.btnDelete.Enabled = true;
			}
			else if (this.listView.VirtualListSize > 0)
			{
				this.listView.SelectedIndices.Clear();
				this.listView.SelectedIndices.Add(this.listView.VirtualListSize - 1);
			}
			else
			{
				this.btnEdit.Enabled = false;
				this.btnDelete.Enabled = false;
				this.btnUp.Enabled = false;
				this.btnDown.Enabled = false;
			}
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// Saves all pending changes, notifies subscribers, then disables Apply until the next
		/// change.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			this.SetColors();
			this.reloadColorFilters();
			this.btnApply.Enabled = false;
		}

		/// <summary>
		/// An enabled Apply button means there are changes not yet sent since the last Apply. Only
		/// in that case does OK save and notify.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (this.btnApply.Enabled)
			{
				this.SetColors();
				this.reloadColorFilters();
			}
		}

		private void DialogAdvancedColorFilter_Load(object sender, EventArgs e)
		{
			base.ActiveControl = this.listView;
		}

		/// <summary>
		/// The Up button is disabled on the first row, so selectedIndex - 1 is at least 0. Example:
		/// moving row 2 (Index 3) up swaps it with row 1 (Index 2), giving Index 2 and Index 3.
		/// </summary>
		private void btnUp_Click(object sender, EventArgs e)
		{
			try
			{
				int selectedIndex = this.listView.SelectedIndices[0];
				Filter filter = this.colorFilters[selectedIndex];
				Filter previous = this.colorFilters[selectedIndex - 1];
				// Swaps the Index values as well as the list positions, so the numbering still
				// matches the order. Each saved rule is queued for update once.
				int index = filter.Index;
				int previousIndex = previous.Index;
				filter.Index = previousIndex;
				previous.Index = index;
				this.colorFilters[selectedIndex] = previous;
				this.colorFilters[selectedIndex - 1] = filter;
				if (this.FindFilterInList(this.colorFiltersToUpdate, filter.Id) == -1 && this.FindFilterInList(this.colorFiltersToAdd, filter.Id) == -1)
				{
					this.colorFiltersToUpdate.Add(filter);
				}
				if (this.FindFilterInList(this.colorFiltersToUpdate, previous.Id) == -1 && this.FindFilterInList(this.colorFiltersToAdd, previous.Id) == -1)
				{
					this.colorFiltersToUpdate.Add(previous);
				}
				// The view is refreshed to redraw the swapped rows. The selection is then moved so
				// the rule stays selected at its new position.
				this.listView.Refresh();
				this.listView.SelectedIndices.Clear();
				this.listView.SelectedIndices.Add(selectedIndex - 1);
				this.btnApply.Enabled = true;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError("Exception: {0}", ex.Message);
			}
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			try
			{
				int selectedIndex = this.listView.SelectedIndices[0];
				Filter filter = this.colorFilters[selectedIndex];
				// The Down button is disabled on the last row, so selectedIndex + 1 stays in range. A
				// failure is logged and swallowed.
				Filter next = this.colorFilters[selectedIndex + 1];
				int index = filter.Index;
				int nextIndex = next.Index;
				filter.Index = nextIndex;
				next.Index = index;
				this.colorFilters[selectedIndex] = next;
				this.colorFilters[selectedIndex + 1] = filter;
				if (this.FindFilterInList(this.colorFiltersToUpdate, filter.Id) == -1 && this.FindFilterInList(this.colorFiltersToAdd, filter.Id) == -1)
				{
					this.colorFiltersToUpdate.Add(filter);
				}
				if (this.FindFilterInList(this.colorFiltersToUpdate, next.Id) == -1 && this.FindFilterInList(this.colorFiltersToAdd, next.Id) == -1)
				{
					this.colorFiltersToUpdate.Add(next);
				}
				// Refreshes the view and moves the selection down with the rule. Selecting the new
				// row also runs listView_SelectedIndexChanged, which updates the Up and Down
				// buttons.
				this.listView.Refresh();
				this.listView.SelectedIndices.Clear();
				this.listView.SelectedIndices.Add(selectedIndex + 1);
				this.btnApply.Enabled = true;
			}
			catch (Exception ex)
			{
				LANDETROLog.LogError("Exception: {0}", ex.Message);
			}
		}

		/// <summary>
		/// Signature of the handler that OnReloadColorFilters calls after changes are saved.
		/// </summary>
		public delegate void DelegateReloadColorFilters();
	}
}
