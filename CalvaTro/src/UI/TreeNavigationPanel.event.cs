/*
 * Wraps the panel's inner TreeView so that callers work with the panel instead of the tree. The
 * properties read and write the tree's own settings, and the handlers below re-raise the tree's
 * events through the panel's events. The Designer part wires each handler to the tree. A forwarded
 * event does nothing when the panel's event has no subscribers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalvaTro.UI 
{
	public partial class TreeNavigationPanel
	{
		#region Properties
		/// <summary>ImageList to use for displaying images on tree nodes.</summary>
		[Category("TreeView")]
		public ImageList Images
		{
			get {return this.navigationTree.ImageList;}
			set {this.navigationTree.ImageList = value;}
		}

		/// <summary>Nodes collection.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("TreeView")]
		public TreeNodeCollection Nodes
		{
			get {return this.navigationTree.Nodes;}
			set
			{
				// Replacing the collection clears the tree first and then adds each node of the
				// given collection in order.
				this.navigationTree.Nodes.Clear();
				foreach (TreeNode node in value)
				{
					this.navigationTree.Nodes.Add(node);
				}			
			}
		}

		/// <summary>Selected node.</summary>
		[Browsable(false)]
		public TreeNode SelectedNode
		{
			get { return this.navigationTree.SelectedNode; }
			set { this.navigationTree.SelectedNode = value; }
		}

		/// <summary>Turns on/off hot tracking of the nodes</summary>
		[Category("TreeView")]
		public bool HotTracking
		{
			get { return this.navigationTree.HotTracking; }
			set { this.navigationTree.HotTracking = value; }
		}

		/// <summary>Turns on/off the root lines and adjusts the tree's left position</summary>
		[Category("TreeView")]
		public bool ShowRootLines
		{
			get { return this.navigationTree.ShowRootLines; }
			set 
			{ 
				// Root lines need room at the left edge, so the tree sits at 5 pixels when they
				// are shown and at 9 pixels when they are hidden.
				if(value == true )
					this.navigationTree.Left = 5;
				else
					this.navigationTree.Left = 9;
	
				this.navigationTree.ShowRootLines = value; 
			}
		}


		/// <summary>Turns on/off the lines between the nodes</summary>
		[Category("TreeView")]
		public bool ShowLines
		{
			get { return this.navigationTree.ShowLines; }
			set { this.navigationTree.ShowLines = value; }
		}

		/// <summary>Turns on/off editing of the nodes</summary>
		[Category("TreeView")]
		public bool LabelEdit
		{
			get { return this.navigationTree.LabelEdit; }
			set { this.navigationTree.LabelEdit = value; }
		}

		[Category("TreeView")]
		public ContextMenuStrip TreeContextMenu
		{
			get { return this.navigationTree.ContextMenuStrip; }
			set { this.navigationTree.ContextMenuStrip = value; }
		}

		/// <summary>Getter/Setter for the sorting approach used for the tree view</summary>
		[Category("TreeView")]
		public System.Collections.IComparer NodeSorter
		{
			// Assigning an IComparer here makes the tree use it when ordering nodes, including
			// when Sort on the panel calls the tree's Sort.
			get{ return this.navigationTree.TreeViewNodeSorter;}
			set { this.navigationTree.TreeViewNodeSorter = value; }
		}
		#endregion

		#region Public Events
		/// <summary>
		/// Each of these events is raised only from the matching tree handler below, and receives
		/// the same event-args object the tree produced.
		/// </summary>
		[Category("TreeView")]
		public event TreeViewEventHandler AfterSelect;
		[Category("TreeView")]
		public event TreeViewCancelEventHandler BeforeSelect;
		[Category("TreeView")]
		public event NodeLabelEditEventHandler BeforeLabelEdit;
		[Category("TreeView")]
		public event NodeLabelEditEventHandler AfterLabelEdit;
		[Category("TreeView")]
		public event TreeViewCancelEventHandler BeforeExpand;
		[Category("TreeView")]
		public event TreeViewEventHandler AfterExpand;
		[Category("TreeView")]
		public event TreeViewEventHandler AfterCollapse;
		[Category("TreeView")]
		public event KeyEventHandler TreeKeyDown;
		[Category("TreeView")]
		public event DragEventHandler TreeDragOver;
		[Category("TreeView")]
		public event DragEventHandler TreeDragDrop;
		[Category("TreeView")]
		public event DragEventHandler TreeDragEnter;
		[Category("TreeView")]
		public event EventHandler TreeDragLeave;
		#endregion

		#region Private Events handlers

		/// <summary>
		/// AfterSelect passes the panel as sender, while every other forwarded event passes the
		/// tree's own sender.
		/// </summary>
		private void navigationTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(this.AfterSelect != null)
				this.AfterSelect(this, e);
		}

		private void navigationTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if(this.BeforeLabelEdit != null)
				this.BeforeLabelEdit(sender, e);
		}

		private void navigationTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if(this.AfterLabelEdit != null)
				this.AfterLabelEdit(sender, e);
		}

		/// <summary>
		/// The cancelable args object is handed on unchanged, so a subscriber that sets Cancel
		/// stops the expand in the tree itself. BeforeSelect works the same way.
		/// </summary>
		private void navigationTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if(this.BeforeExpand != null)
				this.BeforeExpand(sender, e);
		}

		private void navigationTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if(this.AfterExpand != null)
				this.AfterExpand(sender, e);
		}

		private void navigationTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if(this.BeforeSelect != null)
				this.BeforeSelect(sender, e);
		}

		private void navigationTree_KeyDown(object sender, KeyEventArgs e)
		{
			if(this.TreeKeyDown != null)
				this.TreeKeyDown(sender, e);
		}

		private void navigationTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if(this.AfterCollapse != null)
				this.AfterCollapse(sender, e);
		}

		private void navigationTree_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void navigationTree_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-click selects the node under the pointer before any context menu opens. This
			// means the menu and the AfterSelect subscribers act on the clicked node and not on
			// the previous selection.
			if (e.Button == MouseButtons.Right)
			{
				TreeNode newSelected = this.navigationTree.GetNodeAt(e.X, e.Y);
				// GetNodeAt returns null over empty space, and in that case the current selection
				// is kept.
				if(newSelected != null)
					this.navigationTree.SelectedNode = newSelected;
			}
		}

		/// <summary>
		/// Drag args are passed by reference, so an Effect set by a TreeDragEnter or TreeDragOver
		/// subscriber decides which drop the tree allows.
		/// </summary>
		private void navigationTree_DragDrop(object sender, DragEventArgs e)
		{
			if(this.TreeDragDrop != null)
				this.TreeDragDrop(sender, e);
		}

		private void navigationTree_DragEnter(object sender, DragEventArgs e)
		{
			if(this.TreeDragEnter != null)
				this.TreeDragEnter(sender, e);
		}

		private void navigationTree_DragLeave(object sender, System.EventArgs e)
		{
			if(this.TreeDragLeave != null)
				this.TreeDragLeave(sender, e);
		}

		private void navigationTree_DragOver(object sender, DragEventArgs e)
		{
			if(this.TreeDragOver != null)
				this.TreeDragOver(sender, e);
		}
		#endregion
    }    
}
