/*
 * Shows a dialog with a marquee progress bar and two buttons, built on the TwForm base with its
 * controls placed on ContainterForm. The UI button sets IsWin to true and closes the form, so a
 * caller can read IsWin after the dialog closes to see which way it ended. The cancel button does
 * not close the form; it kills the whole process. IsWin starts false in the constructor.
 */
namespace TSScanMac
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using TWUIFramework.Controls;
    using TWUIFramework.Forms;

    public class ProgressDialog : TwForm
    {
        // Fields
        private bool isWin;
        private IContainer components;
        public TwButton btnUI;
        private Label lblStatus;
        private TwProgressBar progressBar;
        public TwButton btnCancel;
        private Label lblInfo;
        private TwLanguageComponent languageComponent;

        // Methods
        public ProgressDialog()
        {
            this.InitializeComponent();
            this.IsWin = false;
        }

        private void btnUI_Click(object sender, EventArgs e)
        {
            this.IsWin = true;
            base.Close();
        }

        private void ProgressDialog_Load(object sender, EventArgs e)
        {
            // InitializeComponent sets the speed but never the Style, so the bar only animates
            // once Load has run.
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Style = ProgressBarStyle.Marquee;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Kill ends the process at once, so no closing handlers, finally blocks or IsWin
            // checks by callers will run.
            Process.GetCurrentProcess().Kill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressDialog));
            this.btnUI = new TwButton();
            this.lblStatus = new Label();
            this.progressBar = new TwProgressBar();
            this.btnCancel = new TwButton();
            this.lblInfo = new Label();
            this.languageComponent = new TwLanguageComponent(this.components);
            this.ContainterForm.SuspendLayout();
            this.SuspendLayout();
            this.ContainterForm.BackColor = Color.White;
            this.ContainterForm.ClientSize = new Size(474, 116);
            this.ContainterForm.Controls.Add(this.btnUI);
            this.ContainterForm.Controls.Add(this.lblStatus);
            this.ContainterForm.Controls.Add(this.progressBar);
            this.ContainterForm.Controls.Add(this.btnCancel);
            this.ContainterForm.Controls.Add(this.lblInfo);
            this.btnUI.BackColor = Color.FromArgb(0, 120, 215);
            this.btnUI.ConfirmButtonStyle = true;
            this.btnUI.FlatAppearance.BorderSize = 0;
            this.btnUI.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
            this.btnUI.FlatStyle = FlatStyle.Flat;
            this.btnUI.Font = new Font(StringResources.StringResources.GetString(3852), 9f);
            this.btnUI.ForeColor = Color.White;
            this.btnUI.Location = new Point(179, 67);
            this.btnUI.Name = StringResources.StringResources.GetString(3872);
            this.btnUI.Size = new Size(153, 32);
            this.btnUI.TabIndex = 9;
            this.btnUI.Text = StringResources.StringResources.GetString(3886);
            this.btnUI.UseVisualStyleBackColor = false;
            this.btnUI.Click += new EventHandler(this.btnUI_Click);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new Font(StringResources.StringResources.GetString(3852), 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.lblStatus.Location = new Point(29, 17);
            this.lblStatus.Name = StringResources.StringResources.GetString(3930);
            this.lblStatus.Size = new Size(55, 15);
            this.lblStatus.TabIndex = 8;
            this.lblStatus.Text = StringResources.StringResources.GetString(3946);
            this.progressBar.Location = new Point(32, 38);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = StringResources.StringResources.GetString(3968);
            this.progressBar.Size = new Size(414, 10);
            this.progressBar.TabIndex = 7;
            this.btnCancel.BackColor = Color.Silver;
            this.btnCancel.ConfirmButtonStyle = false;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatAppearance.MouseOverBackColor = Color.Silver;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = new Font(StringResources.StringResources.GetString(3852), 9f);
            this.btnCancel.ForeColor = Color.Black;
            this.btnCancel.Location = new Point(338, 67);
            this.btnCancel.Name = StringResources.StringResources.GetString(3994);
            this.btnCancel.Size = new Size(108, 32);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = StringResources.StringResources.GetString(4016);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new Font(StringResources.StringResources.GetString(3852), 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
            this.lblInfo.Location = new Point(33, 76);
            this.lblInfo.MaximumSize = new Size(190, 50);
            this.lblInfo.Name = StringResources.StringResources.GetString(4032);
            this.lblInfo.Size = new Size(65, 15);
            this.lblInfo.TabIndex = 5;
            this.lblInfo.Text = StringResources.StringResources.GetString(4058);
            this.languageComponent.RegistryId = (TwLanguage.RegistryLanguageProductId)6;
            this.languageComponent.TranslationStringsTypes = null;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(476, 150);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject(StringResources.StringResources.GetString(4084));
            this.Name = StringResources.StringResources.GetString(4108);
            this.Text = StringResources.StringResources.GetString(4140);
            this.Load += new EventHandler(this.ProgressDialog_Load);
            this.ContainterForm.ResumeLayout(false);
            this.ContainterForm.PerformLayout();
            this.ResumeLayout(false);
        }

        // Properties
        public bool IsWin
        {
            get
            {
                return this.isWin;
            }
            // The private setter means only the constructor and btnUI_Click can change the flag.
            private set
            {
                this.isWin = value;
            }
        }
    }
}
