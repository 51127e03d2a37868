/*
 * Shows a borderless trial-status dialog that a caller opens modally with ShowDialog. The license
 * constructor picks one of two layouts: an expired layout with only the exit button, or a
 * running-trial layout that shows the day counts and starts a countdown. A one-second timer counts
 * down from TimerCount and enables the continue button when it reaches zero; that button closes
 * the dialog with OK. Other buttons open the purchase link, hide this form and show frmAdeia
 * modally, or end the whole application. ParseDate is a static helper that does not depend on any
 * form state.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Drawing;
using System.Threading;


using Core;

namespace BatchEditOfficeProperties
{
    public class frmPurchase : CustomForm
    {
        /// <summary>
        /// Both constructors run this one first, so the controls exist before the license branch
        /// edits them, and Instance always refers to the most recently built form.
        /// </summary>
        public frmPurchase()
        {
            InitializeComponent();
            Instance = this;
        }

        public frmPurchase(LicenseValidationDetails lv)
            : this()
        {
            // Only a negative value counts as expired; zero remaining days still takes the trial
            // branch.
            if (lv.RemainingDays < 0)
            {
                lbValidity.Text = LocalString.sTrialVersionHasExpired;
                btnBuyRunNoneSelected.Enabled = false;
                btnBuyRunNoneSelected.Visible = false;
                lbTimer.Visible = false;
                timer1.Enabled = false;
                btnExit.Visible = true;
                // The exit button takes over the hidden continue button's position, so the expired
                // layout keeps one button in the same place.
                btnExit.Left = btnBuyRunNoneSelected.Left;
                btnExit.Top = btnBuyRunNoneSelected.Top;
            }
            else
            {
                TrialDay = lv.CurrentDays;
                RemainingDays = lv.RemainingDays;
                // For example, CurrentDays 3 and RemainingDays 27 put 3 and 27 between the
                // localized fragments.
                lbValidity.Text = LocalString.sTrialVersionHasBegun + TrialDay.ToString() + LocalString.sTrialdayOf + RemainingDays.ToString() + LocalString.sTrialdayRemains;

                // The culture name must match exactly, such as "de-DE". Any other culture,
                // including a neutral one such as "de", keeps the text built just above, and each
                // match overwrites it.
                if (Thread.CurrentThread.CurrentUICulture.ToString() == "de-DE")
                {
                    lbValidity.Text = "EtVersuchPatch-Version beginnt " + TrialDay.ToString() + " Tag von " + RemainingDays.ToString() + " Tag verbleibt.";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "es-ES")
                {
                    lbValidity.Text = "Versión de prueba ha comenzado el día " + TrialDay.ToString() + " de los " + RemainingDays.ToString() + " días ";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "it-IT")
                {
                    lbValidity.Text = "Versione di prova è iniziato giorno " + TrialDay.ToString() + " di " + RemainingDays.ToString() + " giorni ";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "fr-FR")
                {
                    lbValidity.Text = "Version d'essai disponible Tâche " + TrialDay.ToString() + " de " + RemainingDays.ToString() + " jours";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "pl-PL")
                {
                    lbValidity.Text = "Wersja próbna rozpoczęła się w dniu " + TrialDay.ToString() + " z " + RemainingDays.ToString() + " pozostałych dni";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "ru-RU")
                {
                    lbValidity.Text = "Пробная версия, начавшись " + TrialDay.ToString() + " день " + RemainingDays.ToString() + " дней осталось.";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "pt-PT")
                {
                    lbValidity.Text = "Versão de avaliação, começando " + TrialDay.ToString() + " dia " + RemainingDays.ToString() + " dias restantes";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "el-GR")
                {
                    lbValidity.Text = "Δοκιμαστική Έκδοση, που ξεκινά " + TrialDay.ToString() + " ημέρα της " + RemainingDays.ToString() + " των υπολειπόμενων ημερών ";
                }
            }
        }
        /// <summary>
        /// This is static and shared by every instance, and each new form overwrites it.
        /// </summary>
        public static frmPurchase Instance = null;
        public int TrialDay = 1;
        public int RemainingDays = 30;
        /// <summary>
        /// Holds the seconds left before continuing is allowed. Each timer tick subtracts one, and
        /// the timer interval is 1000 ms.
        /// </summary>
        public int TimerCount = 5;

        private void frmPurchase_Load(object sender, EventArgs e)
        {
            lbPurchase.Text = TextLinks.sPurchase;
            // Centers the label horizontally using its width after the new text is set.
            lbPurchase.Left = this.Width / 2 - lbPurchase.Width / 2;
        }

        private void btnEnter_Click(object sender, EventArgs e)
        {
            // The form is hidden before frmAdeia is shown, and nothing here makes it visible
            // again. The result of the dialog is not read.
            this.Visible = false;
            frmAdeia frm = new frmAdeia();
            DialogResult dr = frm.ShowDialog();
        }

        private void btnBuyRunNoneSelected_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a modal form closes it and returns OK from the caller's
            // ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Starting from 5, the ticks show 4, 3, 2, 1 and 0. At 0 the button is enabled and the
            // timer stops, so 0 is the last value shown. The >= 0 guard keeps a negative count
            // from being displayed.
            TimerCount--;
            if (TimerCount == 0)
            {
                btnBuyRunNoneSelected.Enabled = true;
                timer1.Enabled = false;
            }
            if (TimerCount >= 0)
            {
                lbTimer.Text = LocalString.sRemainingTime + " " + TimerCount.ToString() + " s";

                if (Thread.CurrentThread.CurrentUICulture.ToString() == "de-DE")
                {
                    lbTimer.Text = "Rest Zeit:" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "es-ES")
                {
                    lbTimer.Text = "tiempo restante" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "it-IT")
                {
                    lbTimer.Text = "tempo rimanente:" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "fr-FR")
                {
                    lbTimer.Text = "temps restant" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "pl-PL")
                {
                    lbTimer.Text = "Pozostały czas:" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "ru-RU")
                {
                    lbTimer.Text = "Осталось времени" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "pt-PT")
                {
                    lbTimer.Text = "tempo restante" + " " + TimerCount.ToString() + " s";
                }
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "el-GR")
                {
                    lbTimer.Text = "Χρόνος έως" + " " + TimerCount.ToString() + " s";
                }
            }
        }

        /// <summary>
        /// Reads fixed-width digit fields in year, month, day, hour, minute, second order from the
        /// first 14 characters and ignores any extra characters. A shorter string makes Substring
        /// throw, non-digits make int.Parse throw, and out-of-range values make the DateTime
        /// constructor throw.
        /// </summary>
        public static DateTime ParseDate(string datestr)
        {
            return new DateTime(int.Parse(datestr.Substring(0, 4)),
                int.Parse(datestr.Substring(4, 2)),
                int.Parse(datestr.Substring(6, 2)),
                int.Parse(datestr.Substring(8, 2)),
                int.Parse(datestr.Substring(10, 2)),
                int.Parse(datestr.Substring(12, 2)));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Because the form has no border, this draws a gray frame inset 2 pixels from each
            // edge of the form.
            e.Graphics.DrawRectangle(Pens.Gray, new Rectangle(2, 2, this.Width - 4, this.Height - 4));
        }

        /// <summary>
        /// buy now button
        /// </summary>
        private void btnBuyNow_Click(object sender, EventArgs e)
        {
            // Process.Start with a non-executable string hands it to the shell, which opens it
            // with the handler associated with it.
            System.Diagnostics.Process.Start(TextLinks.sPurchaseHereBriroLix);
        }

        private void btnCoupon_Click(object sender, EventArgs e)
        {
            // Does the same as btnEnter_Click: it hides this form and shows frmAdeia modally
            // without reading the result.
            this.Visible = false;
            frmAdeia frm = new frmAdeia();
            DialogResult dr = frm.ShowDialog();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Application.Exit closes every open form and ends the message loop, not just this
            // dialog.
            Application.Exit();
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

        /// <summary>
        /// The timer starts enabled here, so the countdown is armed from construction unless the
        /// expired branch turns it off. ApplyResources loads layout and text for the current UI
        /// culture.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPurchase));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnExit = new System.Windows.Forms.Button();
            this.btnCoupon = new System.Windows.Forms.Button();
            this.lbPurchase = new System.Windows.Forms.Label();
            this.lbTimer = new System.Windows.Forms.Label();
            this.btnBuyRunNoneSelected = new System.Windows.Forms.Button();
            this.lbValidity = new System.Windows.Forms.Label();
            this.btnBuyNow = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btnExit
            // 
            this.btnExit.Image = ImageResources.exit;
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnCoupon
            // 
            this.btnCoupon.Image = ImageResources.key1;
            resources.ApplyResources(this.btnCoupon, "btnCoupon");
            this.btnCoupon.Name = "btnCoupon";
            this.btnCoupon.UseVisualStyleBackColor = true;
            this.btnCoupon.Click += new System.EventHandler(this.btnCoupon_Click);
            // 
            // lbPurchase
            // 
            resources.ApplyResources(this.lbPurchase, "lbPurchase");
            this.lbPurchase.BackColor = System.Drawing.Color.Transparent;
            this.lbPurchase.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbPurchase.Name = "lbPurchase";
            // 
            // lbTimer
            // 
            resources.ApplyResources(this.lbTimer, "lbTimer");
            this.lbTimer.BackColor = System.Drawing.Color.Transparent;
            this.lbTimer.ForeColor = System.Drawing.Color.DarkBlue;
            this.lbTimer.Name = "lbTimer";
            // 
            // btnBuyRunNoneSelected
            // 
            resources.ApplyResources(this.btnBuyRunNoneSelected, "btnBuyRunNoneSelected");
            this.btnBuyRunNoneSelected.Image = ImageResources.arrow_right_blue;
            this.btnBuyRunNoneSelected.Name = "btnBuyRunNoneSelected";
            this.btnBuyRunNoneSelected.UseVisualStyleBackColor = true;
            this.btnBuyRunNoneSelected.Click += new System.EventHandler(this.btnBuyRunNoneSelected_Click);
            // 
            // lbValidity
            // 
            this.lbValidity.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lbValidity, "lbValidity");
            this.lbValidity.Name = "lbValidity";
            // 
            // btnBuyNow
            // 
            this.btnBuyNow.BackColor = System.Drawing.Color.Gold;
            resources.ApplyResources(this.btnBuyNow, "btnBuyNow");
            this.btnBuyNow.ForeColor = System.Drawing.Color.DarkBlue;
            this.btnBuyNow.Image = ImageResources.cart_icon_b_24;
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.UseVisualStyleBackColor = false;
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            // 
            // frmPurchase
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnCoupon);
            this.Controls.Add(this.lbPurchase);
            this.Controls.Add(this.lbTimer);
            this.Controls.Add(this.btnBuyRunNoneSelected);
            this.Controls.Add(this.lbValidity);
            this.Controls.Add(this.btnBuyNow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPurchase";
            this.ShowInTaskbar = true;
            this.Load += new System.EventHandler(this.frmPurchase_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnBuyNow;
        private System.Windows.Forms.Label lbValidity;
        private System.Windows.Forms.Button btnBuyRunNoneSelected;
        private System.Windows.Forms.Label lbTimer;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lbPurchase;
        private System.Windows.Forms.Button btnCoupon;
        private System.Windows.Forms.Button btnExit;
    }
}
