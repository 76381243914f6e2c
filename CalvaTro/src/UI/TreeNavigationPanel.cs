using System;

using System.Drawing;
using System.Windows.Forms;

using CalvaTro.UI;

namespace CalvaTro.UI
{
	/// <summary>
	/// Navigation panel hosting a tree view.
	/// </summary>
	public partial class TreeNavigationPanel : NavigationPanel
	{
		#region Public Methods

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public TreeNavigationPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Resizes the navigation panel based on the min height and max height
		/// </summary>
		/// <param name="minHeight"></param>
		/// <param name="maxHeight"></param>
		public void AutoResize(int minHeight, int maxHeight)
		{
			// A maximum below the minimum is raised to it, so the minimum wins when the two
			// conflict.
			if(maxHeight < minHeight)
				maxHeight = minHeight;
			int treeHeight = CalculateTreeHeight();
			// Keeps the height of everything the panel holds besides the tree and swaps in the
			// tree's content height. Example: panel 200, tree 150, content 300 gives 350, which
			// becomes 250 when maxHeight is 250.
			int resizedPanelHeight = this.Height - this.navigationTree.Height + treeHeight;
			if(resizedPanelHeight < minHeight)
				this.Height = minHeight;
			else
			{
				if(resizedPanelHeight > maxHeight)
					this.Height = maxHeight;
				else
					this.Height = resizedPanelHeight;
			}
		}

		/// <summary>
		/// Returns info about the TreeView node selected
		/// </summary>
		/// <param name="pnt"></param>
		/// <returns></returns>
		public TreeViewHitTestInfo TreeHitTest(Point pnt)
		{
			TreeViewHitTestInfo hitTestInfo = this.navigationTree.HitTest(pnt);
			return hitTestInfo;
		}


		/// <summary>
		/// Converts the point relative to the treeview to relative to the control
		/// </summary>
		/// <param name="pnt"></param>
		/// <returns></returns>
		public Point TreeviewPointToClient(Point pnt)
		{
			Point serverPnt = this.navigationTree.PointToClient(pnt);
			return serverPnt;
		}

		/// <summary>
		/// Calculates the height of the treeview
		/// </summary>
		/// <returns></returns>
		private int CalculateTreeHeight()
		{
			int treeHeightSum = 0;

			// Root nodes always count, and their children count only under an expanded root. The
			// trailing 17 matches the designer's ItemHeight and must change with it. Example:
			// three 17-pixel roots, one expanded with two children, gives 5 × 17 + 17 = 102.
			foreach(TreeNode parentTreeNode in this.navigationTree.Nodes)
			{
				//add parent node height
				treeHeightSum += parentTreeNode.Bounds.Height;
				if(parentTreeNode.IsExpanded && parentTreeNode.Nodes.Count > 0)
				{
					//add the child nodes if parent is expanded
					treeHeightSum += CalculateTreeHeightHelper(parentTreeNode);
				}
			}
			//add just a bit more to avoid getting a scroll bar when there are no child nodes
			return treeHeightSum + 1 * 17; //17 is the current item height of the tree
		}

		/// <summary>
		/// Sorts the tree
		/// </summary>
		public void Sort()
		{
			this.navigationTree.Sort();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Helper function to CalculateTreeHeight()
		/// Function to add up the heights of all the child nodes of the parent
		/// </summary>
		/// <param name="parentNode"></param>
		/// <returns></returns>
		private int CalculateTreeHeightHelper(TreeNode parentNode)
		{
			int treeHeightSum = 0;
			// Walks every descendant depth first; a node without children adds nothing.
			foreach(TreeNode treeNode in parentNode.Nodes)
			{
				treeHeightSum += treeNode.Bounds.Height;
				treeHeightSum += CalculateTreeHeightHelper(treeNode);
			}
			return treeHeightSum;
		}

		/// <summary>
		/// Suspends treeview layout logic.
		/// </summary>
		public void SuspendTreeLayout()
		{
			this.navigationTree.SuspendLayout();
		}

		/// <summary>
		/// Resumes treeview layout logic.
		/// </summary>
		public void ResumeTreeLayout()
		{
			this.navigationTree.ResumeLayout();
		}

		/// <summary>
		/// Computes the location of the specified screen point to best get the point within treeview control.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public System.Drawing.Point TreePointToClient(System.Drawing.Point p)
		{
			return navigationTree.PointToClient(p);
		}
		#endregion
	}
}
