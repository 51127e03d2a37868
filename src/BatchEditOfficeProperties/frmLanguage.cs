/*
 * Dialog and static helpers for the interface language. SetLanguages loads the stored tag from the
 * registry into TextLinks.ChoosenLanguage, and SetLanguage then applies it to the current thread's
 * UI culture, so they are meant to run in that order. The dialog itself only stores a new choice,
 * which the label says takes effect at the next start.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Core;

namespace BatchEditOfficeProperties
{
    /// <summary>
    /// chooses the language of the program, kept in the registry and applied at start
    /// </summary>
    public class frmLanguage : CustomForm
    {
        public const string RegistryLocation = "Settings";
        public const string LanguageValue = "Language";
        /// <summary>
        /// Order matters: the combo box lists these in the same order, so a selected index maps
        /// straight back to a tag, and the first entry is the fallback.
        /// </summary>
        public static readonly string[] Languages = { "en-US", "de-DE", "es-ES", "it-IT", "fr-FR", "pl-PL", "ru-RU", "pt-PT", "el-GR" };

        public frmLanguage()
        {
            InitializeComponent();
            foreach (string language in Languages)
            {
                // NativeName shows each language in its own tongue, e.g. "Deutsch (Deutschland)"
                // for de-DE.
                cmbLanguage.Items.Add(new CultureInfo(language).NativeName);
            }
            // IndexOf gives -1 when the current tag isn't listed; Math.Max turns that into 0 and
            // selects en-US.
            cmbLanguage.SelectedIndex = Math.Max(0, Array.IndexOf(Languages, TextLinks.ChoosenLanguage));
        }

        /// <summary>
        /// reads the language kept in the registry
        /// </summary>
        public static void SetLanguages()
        {
            string language = RegistryStore.ReadUserSetting(RegistryLocation, LanguageValue);
            // The comparison is exact, so any value that isn't one of the listed tags, even one
            // differing only in letter case, falls back to en-US.
            TextLinks.ChoosenLanguage = Languages.Contains(language) ? language : Languages[0];
        }

        /// <summary>
        /// applies the chosen language to the program
        /// </summary>
        public static void SetLanguage()
        {
            // Only the calling thread's UI culture changes; other threads keep their own.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(TextLinks.ChoosenLanguage);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            TextLinks.ChoosenLanguage = Languages[cmbLanguage.SelectedIndex];
            // The choice is only stored here; the running UI culture is left unchanged.
            RegistryStore.WriteUserSetting(RegistryLocation, LanguageValue, TextLinks.ChoosenLanguage);
            DialogResult = DialogResult.OK;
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
            this.lbLanguage = new System.Windows.Forms.Label();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbLanguage
            // 
            this.lbLanguage.AutoSize = true;
            this.lbLanguage.Location = new System.Drawing.Point(12, 15);
            this.lbLanguage.Name = "lbLanguage";
            this.lbLanguage.Text = "Language (applied when the program starts next):";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguage.Location = new System.Drawing.Point(12, 35);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(300, 21);
            this.cmbLanguage.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(156, 70);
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
            this.btnCancel.Location = new System.Drawing.Point(237, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmLanguage
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 107);
            this.Controls.Add(this.lbLanguage);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLanguage";
            this.Text = "Language";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbLanguage;
        private System.Windows.Forms.ComboBox cmbLanguage;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
