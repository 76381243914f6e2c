/*
 * Fills a grid from stored panel settings. It reads a named view's column and row counts and sizes
 * a TableLayoutPanel to match. It then creates one MonitorPanel for each stored panel entry by
 * resolving the entry's name as a type in the EventsManagerStatus.MonitorPanels namespace. Each
 * panel gets the shared creator, its settings object as Tag, its expanded state, height and grid
 * cell with spans, and is added to the inherited panelsList. Errors are logged at debug level
 * instead of thrown, so one failing panel is skipped and the others are still added. The public
 * constructor uses the view named General.
 */
#region using...
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using GarreNo;
using selmcrmi.PannelSettings;

#endregion

namespace EventsManagerStatus.Views
{
	public class GeneralStatusView : EventsManagerStatus.Views.StatusView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

			
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralStatusView));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tableLayoutPanel);
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // GeneralStatusView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GeneralStatusView";
            this.Title = "General Status";
            this.TitleDescription = "The General Status displays the primary monitoring requirements associated with " +
                "EventsManager, displays global log collection counts and lists the activities" +
                " performed by EventsManager.";
            this.Load += new System.EventHandler(this.GeneralStatusView_Load);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		/// <summary>
		/// A field initializer, so it exists before the constructor body calls AddPanels.
		/// </summary>
		PannelManager panelsManager =  new PannelManager();
		
		public GeneralStatusView(IMonitorPanelsCreator panelsCreator)
			: this(panelsCreator, "General")
		{
		}

		/// <summary>
		/// A view laid out as this one with the panels of another view of the panel settings.
		/// </summary>
		protected GeneralStatusView(IMonitorPanelsCreator panelsCreator, string viewName)
		{
			// Must run first so tableLayoutPanel exists. panelsCreator is set before AddPanels
			// because each created panel copies it.
			InitializeComponent();
			this.panelsCreator = panelsCreator;
			AddPanels(viewName);
		}

		private void SetRowAndColumns(int columnCount, int rowCount)
		{
			try {
				tableLayoutPanel.ColumnCount = columnCount;
				tableLayoutPanel.RowCount = rowCount;
				
				// Old styles are cleared so they don't pile up. Every column gets the same 100
				// percent style, which the table shares evenly; for example, 3 columns each take a
				// third. Rows get the default auto-size style.
				tableLayoutPanel.ColumnStyles.Clear();
				for( int i =0; i < columnCount; i ++) {
					tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
				}
				
				tableLayoutPanel.RowStyles.Clear();
				for(int i = 0; i < rowCount; i ++) {
					tableLayoutPanel.RowStyles.Add(new RowStyle());
				}
				
			}
			catch(Exception ex) {
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Exception: {0}",ex.Message);
			}
		}

		private void InsertMonitorPanel(MonitorPanels.MonitorPanel monitorPanel, int column, int row, int columnSpan, int rowSpan)
		{
			try {
				monitorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				tableLayoutPanel.Controls.Add(monitorPanel, column, row);
				tableLayoutPanel.SetColumnSpan(monitorPanel, columnSpan);
				tableLayoutPanel.SetRowSpan(monitorPanel, rowSpan);
			}
			catch(Exception ex) {
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Exception: {0}",ex.Message);
			}
		}
		
		private void AddPanels(string viewName)
		{
			try {
				// If the view cannot be read, nothing is added and the grid stays empty.
				ViewInfo view = panelsManager.GetViewInfo(viewName);
				SetRowAndColumns(view.Cols, view.Rows);
				List<PannelInfo> pannelInfos = panelsManager.GetPannelInfosForView(view.Id);
				foreach(PannelInfo pannelInfo in pannelInfos) {
					try {
						// A missing type gives null to Activator.CreateInstance, and a type that
						// is not a MonitorPanel fails the cast. Either way the inner catch logs
						// the error and moves to the next entry.
						MonitorPanels.MonitorPanel monitorPanel =(MonitorPanels.MonitorPanel)Activator.CreateInstance(Type.GetType("EventsManagerStatus.MonitorPanels." + pannelInfo.Name));
						monitorPanel.PanelsCreator = panelsCreator;
						monitorPanel.Tag = pannelInfo;
						// Status "1" means expanded; any other value collapses the panel, and this
						// happens before Height is applied.
						monitorPanel.Expanded = (pannelInfo.Status.Equals("1")) ? true : false;
						monitorPanel.Height = pannelInfo.Height;
						monitorPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
						monitorPanel.TabStop = false;
						InsertMonitorPanel(monitorPanel, pannelInfo.Column, pannelInfo.Row, pannelInfo.ColumnSpan, pannelInfo.RowSpan);
						// Reached even when InsertMonitorPanel failed, because that method catches
						// its own errors.
						panelsList.Add(monitorPanel);
					}
					catch(Exception ex) {
						LANDETROLog.LogEntry(LANDETROLogType.Debug, "Exception: {0}",ex.Message);
					}
				}
			}
			catch(Exception ex) {
				LANDETROLog.LogEntry(LANDETROLogType.Debug, "Exception: {0}",ex.Message);
			}

		}
		
		private void GeneralStatusView_Load(object sender, System.EventArgs e)
		{
			
		}
		
	}
}
