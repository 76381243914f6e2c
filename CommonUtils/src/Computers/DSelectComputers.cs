/*
 * Builds a tree with check boxes, one node per domain with its computers below, and collects the
 * ticked computer names on OK. On load, if no Domains was given an empty one is made. This machine
 * is appended when no entry matches its name, and because GetAllComputers returns the live list,
 * the caller's Domains gains that entry. SelectedComputers is refilled only by the OK click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonUtils.Computers
{
    /// <summary>
    /// Lets the user tick computers by domain. The list is the Domains given; this computer is
    /// added to it when missing, as no network browsing is done. SelectedComputers holds the
    /// names ticked when OK closes the dialog.
    /// </summary>
    public class DSelectComputers : Form
    {
        private System.Windows.Forms.TreeView tvComputers;
        private System.Windows.Forms.Label lblSelect;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        private Domains domains;
        private List<string> selectedComputers = new List<string>();

        public DSelectComputers()
        {
            InitializeComponent();
        }

        public Domains Domains
        {
            get { return domains; }
            set { domains = value; }
        }

        public IEnumerable<string> SelectedComputers
        {
            get { return selectedComputers; }
        }

        private void DSelectComputers_Load(object sender, EventArgs e)
        {
            if (domains == null)
                domains = new Domains();
            // The name match ignores case.
            if (!domains.GetAllComputers().Exists(c => string.Compare(c.Name, Environment.MachineName, true) == 0))
            {
                Computer local = new Computer();
                local.Name = Environment.MachineName;
                local.Domain = Environment.UserDomainName;
                domains.GetAllComputers().Add(local);
            }

            tvComputers.Nodes.Clear();
            foreach (Computer computer in domains.GetAllComputers())
            {
                // Computers with no domain are grouped under WORKGROUP.
                string domain = string.IsNullOrEmpty(computer.Domain) ? "WORKGROUP" : computer.Domain;
                // The string indexer looks nodes up by key, and Add(domain, domain) sets that key,
                // so each domain gets a single node.
                TreeNode domainNode = tvComputers.Nodes[domain];
                if (domainNode == null)
                    domainNode = tvComputers.Nodes.Add(domain, domain);
                // Tag keeps the Computer, but OK reads only the node text.
                domainNode.Nodes.Add(computer.Name).Tag = computer;
            }
            tvComputers.ExpandAll();
        }

        /// <summary>
        /// Ticks made by this handler arrive with Action Unknown, so the guard keeps them from
        /// cascading again. Ticking a computer never changes its domain's box.
        /// </summary>
        private void tvComputers_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Ticking a domain ticks its computers.
            if (e.Action != TreeViewAction.Unknown)
            {
                foreach (TreeNode child in e.Node.Nodes)
                    child.Checked = e.Node.Checked;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only second-level nodes are read, so a ticked domain node is not a result itself. A
            // name found under two domains is added twice.
            selectedComputers.Clear();
            foreach (TreeNode domainNode in tvComputers.Nodes)
            {
                foreach (TreeNode node in domainNode.Nodes)
                {
                    if (node.Checked)
                        selectedComputers.Add(node.Text);
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblSelect = new System.Windows.Forms.Label();
            this.tvComputers = new System.Windows.Forms.TreeView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelect
            // 
            this.lblSelect.AutoSize = true;
            this.lblSelect.Location = new System.Drawing.Point(9, 9);
            this.lblSelect.Name = "lblSelect";
            this.lblSelect.Text = "Tick the computers to add:";
            // 
            // tvComputers
            // 
            this.tvComputers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvComputers.CheckBoxes = true;
            this.tvComputers.Location = new System.Drawing.Point(12, 28);
            this.tvComputers.Name = "tvComputers";
            this.tvComputers.Size = new System.Drawing.Size(296, 270);
            this.tvComputers.TabIndex = 0;
            this.tvComputers.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvComputers_AfterCheck);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(152, 306);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(233, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // DSelectComputers
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(320, 340);
            this.Controls.Add(this.lblSelect);
            this.Controls.Add(this.tvComputers);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "DSelectComputers";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Computers";
            this.Load += new System.EventHandler(this.DSelectComputers_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
