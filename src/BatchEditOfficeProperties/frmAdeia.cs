/*
 * Dialog that takes a licence key and closes with OK only when online activation of the trimmed
 * key succeeds; otherwise it stays open for another try or for Cancel.
 */
using System;
using System.Windows.Forms;

using Core;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// licence key dialog: activates the key online
    /// </summary>
    public class frmAdeia : CustomForm
    {
        /// <summary>
        /// Points at the most recently created dialog and is set by the constructor.
        /// </summary>
        public static frmAdeia Instance = null;

        public frmAdeia()
        {
            InitializeComponent();
            Instance = this;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Enter also runs this handler because btnOK is the AcceptButton; leading and trailing
            // spaces are dropped before the key is sent.
            if (ActivationService.ActivateOnline(txtLicense.Text.Trim()))
            {
                DialogResult = DialogResult.OK;
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbLicense = new System.Windows.Forms.Label();
            this.txtLicense = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbLicense
            // 
            this.lbLicense.AutoSize = true;
            this.lbLicense.Location = new System.Drawing.Point(12, 15);
            this.lbLicense.Name = "lbLicense";
            this.lbLicense.Text = "Licence key:";
            // 
            // txtLicense
            // 
            this.txtLicense.Location = new System.Drawing.Point(12, 35);
            this.txtLicense.Name = "txtLicense";
            this.txtLicense.Size = new System.Drawing.Size(360, 20);
            this.txtLicense.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(216, 70);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmAdeia
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 107);
            this.Controls.Add(this.lbLicense);
            this.Controls.Add(this.txtLicense);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdeia";
            this.Text = "Enter licence key";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbLicense;
        private System.Windows.Forms.TextBox txtLicense;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
