/*
 * Presents one value editor at a time: a text box, a date picker, a time picker, a fixed drop-down
 * list or an editable combo box, each docked inside its own panel. Setting SelectedControl hides
 * every panel, shows the chosen one and copies that editor's current content into the cached
 * string controlValue. Value reads that cache and writes into the active editor. Every editor's
 * change event goes to OnSelectedIndexChanged, which refreshes the cache. Items and SelectedIndex
 * only act in the two combo modes, so the mode should be set before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace MultipleControls
{
   public class MultipleControl : UserControl
    {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Panel panelEditBox;
      private System.Windows.Forms.TextBox edValue;
      private System.Windows.Forms.DateTimePicker dtDate;
      private System.Windows.Forms.Panel panelDatePicker;
      private System.Windows.Forms.Panel panelTimePicker;
      private System.Windows.Forms.DateTimePicker dtTime;
      private System.Windows.Forms.Panel panelComboBox;
      private System.Windows.Forms.ComboBox cbValue;
      private System.Windows.Forms.Panel panelEditComboBox;
      private System.Windows.Forms.ComboBox cbEditValue;
      /// <summary>
      /// Decides which panel is visible and which editor Value, Items and SelectedIndex work on.
      /// </summary>
      private ControlType selectedControl;
      /// <summary>
      /// Holds the value as a string, always formatted the way the active editor produces it.
      /// </summary>
      private string controlValue;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Every panel starts hidden, so nothing shows until SelectedControl picks one.
      /// </summary>
      private void InitializeComponent()
      {
         this.panelEditBox = new System.Windows.Forms.Panel();
         this.edValue = new System.Windows.Forms.TextBox();
         this.dtDate = new System.Windows.Forms.DateTimePicker();
         this.panelDatePicker = new System.Windows.Forms.Panel();
         this.panelTimePicker = new System.Windows.Forms.Panel();
         this.dtTime = new System.Windows.Forms.DateTimePicker();
         this.panelComboBox = new System.Windows.Forms.Panel();
         this.cbValue = new System.Windows.Forms.ComboBox();
         this.panelEditComboBox = new System.Windows.Forms.Panel();
         this.cbEditValue = new System.Windows.Forms.ComboBox();
         this.panelEditBox.SuspendLayout();
         this.panelDatePicker.SuspendLayout();
         this.panelTimePicker.SuspendLayout();
         this.panelComboBox.SuspendLayout();
         this.panelEditComboBox.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelEditBox
         // 
         this.panelEditBox.Controls.Add(this.edValue);
         this.panelEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelEditBox.Location = new System.Drawing.Point(0, 0);
         this.panelEditBox.Name = "panelEditBox";
         this.panelEditBox.Size = new System.Drawing.Size(346, 21);
         this.panelEditBox.TabIndex = 0;
         this.panelEditBox.Visible = false;
         // 
         // edValue
         // 
         this.edValue.Dock = System.Windows.Forms.DockStyle.Fill;
         this.edValue.Location = new System.Drawing.Point(0, 0);
         this.edValue.Name = "edValue";
         this.edValue.Size = new System.Drawing.Size(346, 20);
         this.edValue.TabIndex = 0;
         this.edValue.TextChanged += new System.EventHandler(this.OnSelectedIndexChanged);
         // 
         // dtDate
         // 
         this.dtDate.Dock = System.Windows.Forms.DockStyle.Fill;
         this.dtDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
         this.dtDate.Location = new System.Drawing.Point(0, 0);
         this.dtDate.Name = "dtDate";
         this.dtDate.Size = new System.Drawing.Size(346, 20);
         this.dtDate.TabIndex = 1;
         this.dtDate.ValueChanged += new System.EventHandler(this.OnSelectedIndexChanged);
         // 
         // panelDatePicker
         // 
         this.panelDatePicker.Controls.Add(this.dtDate);
         this.panelDatePicker.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelDatePicker.Location = new System.Drawing.Point(0, 0);
         this.panelDatePicker.Name = "panelDatePicker";
         this.panelDatePicker.Size = new System.Drawing.Size(346, 21);
         this.panelDatePicker.TabIndex = 2;
         this.panelDatePicker.Visible = false;
         // 
         // panelTimePicker
         // 
         this.panelTimePicker.Controls.Add(this.dtTime);
         this.panelTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelTimePicker.Location = new System.Drawing.Point(0, 0);
         this.panelTimePicker.Name = "panelTimePicker";
         this.panelTimePicker.Size = new System.Drawing.Size(346, 21);
         this.panelTimePicker.TabIndex = 3;
         this.panelTimePicker.Visible = false;
         // 
         // dtTime
         // 
         this.dtTime.Dock = System.Windows.Forms.DockStyle.Fill;
         this.dtTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
         this.dtTime.Location = new System.Drawing.Point(0, 0);
         this.dtTime.Name = "dtTime";
         this.dtTime.ShowUpDown = true;
         this.dtTime.Size = new System.Drawing.Size(346, 20);
         this.dtTime.TabIndex = 0;
         this.dtTime.ValueChanged += new System.EventHandler(this.OnSelectedIndexChanged);
         // 
         // panelComboBox
         // 
         this.panelComboBox.Controls.Add(this.cbValue);
         this.panelComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelComboBox.Location = new System.Drawing.Point(0, 0);
         this.panelComboBox.Name = "panelComboBox";
         this.panelComboBox.Size = new System.Drawing.Size(346, 21);
         this.panelComboBox.TabIndex = 4;
         this.panelComboBox.Visible = false;
         // 
         // cbValue
         // 
         this.cbValue.Dock = System.Windows.Forms.DockStyle.Fill;
         this.cbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbValue.FormattingEnabled = true;
         this.cbValue.Location = new System.Drawing.Point(0, 0);
         this.cbValue.Name = "cbValue";
         this.cbValue.Size = new System.Drawing.Size(346, 21);
         this.cbValue.TabIndex = 0;
         this.cbValue.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
         // 
         // panelEditComboBox
         // 
         this.panelEditComboBox.Controls.Add(this.cbEditValue);
         this.panelEditComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panelEditComboBox.Location = new System.Drawing.Point(0, 0);
         this.panelEditComboBox.Name = "panelEditComboBox";
         this.panelEditComboBox.Size = new System.Drawing.Size(346, 21);
         this.panelEditComboBox.TabIndex = 5;
         this.panelEditComboBox.Visible = false;
         // 
         // cbEditValue
         // 
         this.cbEditValue.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
         this.cbEditValue.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
         this.cbEditValue.Dock = System.Windows.Forms.DockStyle.Fill;
         this.cbEditValue.FormattingEnabled = true;
         this.cbEditValue.Location = new System.Drawing.Point(0, 0);
         this.cbEditValue.Name = "cbEditValue";
         this.cbEditValue.Size = new System.Drawing.Size(346, 21);
         this.cbEditValue.TabIndex = 0;
         this.cbEditValue.TextChanged += new System.EventHandler(this.OnSelectedIndexChanged);
         // 
         // MultipleControl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.panelEditComboBox);
         this.Controls.Add(this.panelComboBox);
         this.Controls.Add(this.panelTimePicker);
         this.Controls.Add(this.panelDatePicker);
         this.Controls.Add(this.panelEditBox);
         this.Name = "MultipleControl";
         this.Size = new System.Drawing.Size(346, 21);
         this.Load += new System.EventHandler(this.MultipleControl_Load);
         this.panelEditBox.ResumeLayout(false);
         this.panelEditBox.PerformLayout();
         this.panelDatePicker.ResumeLayout(false);
         this.panelTimePicker.ResumeLayout(false);
         this.panelComboBox.ResumeLayout(false);
         this.panelEditComboBox.ResumeLayout(false);
         this.ResumeLayout(false);
         
      }

      public ControlType SelectedControl
      {
         get { return selectedControl; }
         set
         {            
            selectedControl = value;
            HideAll();
            switch (selectedControl)
            {
               case ControlType.DatePicker:
                  panelDatePicker.Show();
                  // Date mode caches only the short date, so any time part is dropped from Value.
                  controlValue = dtDate.Value.ToShortDateString();
                  break;
               case ControlType.TimePicker:
                  panelTimePicker.Show();
                  controlValue = dtTime.Value.ToLongTimeString();
                  break;
               case ControlType.ComboBox:
                  panelComboBox.Show();
                  // Yields null when nothing is selected; the cast needs the items to be strings.
                  controlValue = (string)cbValue.SelectedItem;
                  break;
               case ControlType.EditBox:
                  panelEditBox.Show();
                  controlValue = edValue.Text;
                  break;
               case ControlType.EditComboBox:
                 panelEditComboBox.Show();
                 controlValue = cbEditValue.Text;
                 break;
            }
         }
      }

      public string Value
      {
         get { return controlValue; }
         // The string goes only to the editor of the mode current at this moment.
         set
         {
            controlValue = value;            
            switch (selectedControl)
            {
               case ControlType.DatePicker:
                  // Parse throws on text it cannot read as a date; null shows the current time
                  // instead.
                  if (controlValue != null)
                     dtDate.Value = DateTime.Parse(controlValue);
                  else
                     dtDate.Value  = DateTime.Now;
                  break;
               case ControlType.TimePicker:
                  if (controlValue != null)
                     dtTime.Value = DateTime.Parse(controlValue);
                  else
                     dtTime.Value = DateTime.Now;
                  break;
               case ControlType.ComboBox:
                  // Assigning the editor can raise its change event, and the handler then replaces
                  // the cache with the editor's own formatting.
                  cbValue.SelectedItem = controlValue;
                  break;
               case ControlType.EditComboBox:
                  cbEditValue.Text = controlValue;
                  break;
               case ControlType.EditBox:
                  edValue.Text = controlValue;
                  break;
            }
         }
      }

      public ArrayList Items
      {
         // Replaces the whole list, and only in the two combo modes; in any other mode the items
         // are dropped.
         set
         {
            if (selectedControl == ControlType.ComboBox)
            {
               cbValue.Items.Clear();
               cbValue.Items.AddRange(value.ToArray());
            }
            else if (selectedControl == ControlType.EditComboBox)
            {
               cbEditValue.Items.Clear();
               cbEditValue.Items.AddRange(value.ToArray());               
            }
         }
      }

      public int SelectedIndex
      {
         get
         {
            if (selectedControl == ControlType.ComboBox)         
               return cbValue.SelectedIndex;
            else if (selectedControl == ControlType.EditComboBox)
               return cbEditValue.SelectedIndex;              
            // Non-list modes have no selection, so they report -1.
            return -1;
         }
         set
         {
            // Only the upper bound is checked: with 3 items an index of 3 or more is ignored and
            // the selection stays as it was.
            if ((selectedControl == ControlType.ComboBox) && (cbValue.Items.Count > value))
               cbValue.SelectedIndex = value;
            else if ((selectedControl == ControlType.EditComboBox) && (cbEditValue.Items.Count > value))
               cbEditValue.SelectedIndex = value;
         }
      }

      public MultipleControl()
      {
         InitializeComponent();
      }

      private void HideAll()
      {
         panelDatePicker.Hide();
         panelTimePicker.Hide();
         panelComboBox.Hide();
         panelEditBox.Hide();
         panelEditComboBox.Hide();
      }

      private void MultipleControl_Load(object sender, EventArgs e)
      {
         // Re-applies the mode once the control loads, so a mode set earlier shows its panel and
         // refreshes the cache.
         SelectedControl = selectedControl;
      }

      /// <summary>
      /// Shared by all five editors' change events; only the active mode's editor is read, so
      /// events from hidden editors still re-read the visible one.
      /// </summary>
      private void OnSelectedIndexChanged(object sender, EventArgs e)
      {
         switch (selectedControl)
         {           
            case ControlType.DatePicker:
               controlValue = dtDate.Value.ToShortDateString();               
               break;
            case ControlType.TimePicker:
               controlValue = dtTime.Value.ToLongTimeString();
               break;
            case ControlType.ComboBox:
               controlValue = (string)cbValue.SelectedItem;               
               break;
            case ControlType.EditBox:
               controlValue = edValue.Text;               
               break;
            case ControlType.EditComboBox:
               controlValue = cbEditValue.Text;
               break;
         }
      }
   }
}
