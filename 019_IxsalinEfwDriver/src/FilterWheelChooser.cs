/*
 * Modal dialog that lists detected filter wheels by serial number and returns the chosen type and
 * serial. Each entry is built from a fixed text prefix, and FilterWheelType and SerialNumber
 * recover the type and serial purely from character positions within that prefix.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixsalin.Efw.Driver
{
    public class FilterWheelChooser : Form
    {
        private Button btnOK;
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ComboBox comboBox1;


        /// <summary>
        /// The first list yields EFW1 entries and the second EFW2 entries, in that order.
        /// </summary>
        public FilterWheelChooser(List<string> ftdiSerialNumbers, List<string> hidSerialNumbers)
        {
            InitializeComponent();

            List<string> serialNumbers = new List<string>();

            foreach (string ftdiSerialNumber in ftdiSerialNumbers) serialNumbers.Add("Ixsalin EFW1 serial no. "+ftdiSerialNumber);
            foreach (string hidSerialNumber in hidSerialNumbers) serialNumbers.Add("Ixsalin EFW2 serial no. " + hidSerialNumber);

            comboBox1.DataSource = serialNumbers;
        }

        public FilterWheelChooser(List<string> hidSerialNumbers)
        {
            InitializeComponent();

            List<string> serialNumbers = new List<string>();

             foreach (string hidSerialNumber in hidSerialNumbers) serialNumbers.Add("Ixsalin EFW2 serial no. " + hidSerialNumber);

            comboBox1.DataSource = serialNumbers;
        }


        public string FilterWheelType
        {
            get
            {
                // Character 11 is the digit in EFW1 or EFW2. Example: "Ixsalin EFW2 serial no.
                // AB12" has '2' there, giving EFW2.
                return ((string)comboBox1.SelectedItem).Substring(11,1)=="1" ? "EFW1" : "EFW2";
            }
        }

        public string SerialNumber
        {
            get
            {
                string selectedItem = comboBox1.SelectedItem as string;

                // The prefix is 24 characters long, so the remainder is the serial; for the
                // example above this returns AB12.
                return selectedItem.Substring(24, selectedItem.Length - 24);
            }
        }

    

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(133, 85);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(189, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please select filter wheel to connect to";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(15, 35);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(193, 21);
            this.comboBox1.TabIndex = 4;
            // 
            // FilterWheelChooser
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(220, 120);
            this.ControlBox = false;
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Name = "FilterWheelChooser";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Chooser";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

       
    }
}
