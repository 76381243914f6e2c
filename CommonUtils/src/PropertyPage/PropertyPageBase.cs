/*
 * Holds what is being edited (isNew and dataObject, set by Initialize) and a dirty flag tied to
 * the Apply button. OK and Apply both go through Save and differ only in what happens afterwards,
 * while Cancel closes through its DialogResult without running any handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUtils.PropertyPage
{
    /// <summary>
    /// The property sheet the console's edit dialogs derive from: a tab control over OK, Cancel
    /// and Apply. The page that opens it calls Initialize, then ShowDialog. OK and Apply raise
    /// ValidateData, and, when every handler returns true, SaveData; OK then closes the dialog,
    /// and Apply leaves it open and clean. Setting IsDirty enables Apply.
    /// </summary>
    public class PropertyPageBase : Form
    {
        /// <summary>
        /// Savers get the dialog itself as sender, from which they can read DataObject.
        /// </summary>
        public delegate void SaveDataDelegate(bool isNew, PropertyPageBase sender);
        public delegate bool ValidateDataDelegate();

        public event SaveDataDelegate SaveData;
        public event ValidateDataDelegate ValidateData;

        protected System.Windows.Forms.TabControl tabProperties;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Button btnApply;

        private bool isNew;
        private bool isDirty;
        private object dataObject;

        public PropertyPageBase()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the setter touches btnApply; Apply thus
            // starts disabled until a derived page marks a change.
            IsDirty = false;
        }

        public object DataObject
        {
            get { return dataObject; }
            set { dataObject = value; }
        }

        public bool IsNew
        {
            get { return isNew; }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;
                this.btnApply.Enabled = value;
            }
        }

        /// <summary>
        /// Sets what the next ShowDialog edits: a new item (dataObject may be null) or an existing
        /// one.
        /// </summary>
        public void Initialize(bool isNew, object dataObject)
        {
            this.isNew = isNew;
            this.dataObject = dataObject;
        }

        /// <summary>
        /// Runs the validators in order, stopping at the first that fails, then the savers. Once
        /// saved, the item is no longer new.
        /// </summary>
        private bool Save()
        {
            if (ValidateData != null)
            {
                // Invoking the multicast delegate directly would return only the last handler's
                // result, so each validator is called on its own.
                foreach (ValidateDataDelegate validate in ValidateData.GetInvocationList())
                {
                    if (!validate())
                        return false;
                }
            }
            if (SaveData != null)
                SaveData(isNew, this);
            // A second Apply or a later OK in the same dialog therefore passes isNew as false to
            // the savers.
            isNew = false;
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // When validation fails DialogResult stays unset, so the dialog remains open for
            // corrections.
            if (Save())
                this.DialogResult = DialogResult.OK;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            if (Save())
                IsDirty = false;
        }

        private void InitializeComponent()
        {
            this.tabProperties = new System.Windows.Forms.TabControl();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabProperties
            // 
            this.tabProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabProperties.Location = new System.Drawing.Point(7, 7);
            this.tabProperties.Name = "tabProperties";
            this.tabProperties.SelectedIndex = 0;
            this.tabProperties.Size = new System.Drawing.Size(386, 400);
            this.tabProperties.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(156, 415);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 415);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(318, 415);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // PropertyPageBase
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 446);
            this.Controls.Add(this.tabProperties);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyPageBase";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
