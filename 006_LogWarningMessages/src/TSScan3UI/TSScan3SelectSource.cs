/*
 * Dialog that lists scanner sources for the user to pick from: the caller sets SourceList and
 * optionally DefaultSource before showing it, the Load handler fills the list box, and OK stores
 * the chosen row in SelectedSourceIndex before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TWUIFramework.Controls;
using TWUIFramework.Forms;

namespace TSScan3UI
{
	public class TSScan3SelectSource : TwForm
	{
		public TSScan3SelectSource()
		{
			InitializeComponent();
		}

		private void Cancel_Action(object sender, EventArgs e)
		{
			base.Close();
		}

		public string[] SourceList
		{
			get
			{
				return sourceList;
			}
			internal set
			{
				sourceList = value;
			}
		}

		public string DefaultSource
		{
			get
			{
				return defaultSource;
			}
			internal set
			{
				defaultSource = value;
			}
		}

		private void Select_Action(object sender, EventArgs e)
		{
			SelectedSourceIndex = scannerListBox.SelectedIndex;
			base.Close();
		}

		private void TSScan3SelectSource_Load(object sender, EventArgs e)
		{
			FillSelectSourceForm();
		}

		/// <summary>
		/// Does nothing when SourceList is null, leaving the empty item list set up in
		/// InitializeComponent; DefaultSource is matched only against the entries just added.
		/// </summary>
		private void FillSelectSourceForm()
		{
			if (SourceList != null)
			{
				scannerListBox.ClearAll();
				foreach (string text in SourceList)
				{
					scannerListBox.AddItem(text);
				}
				if (DefaultSource != null)
				{
					scannerListBox.SelectedIndex = scannerListBox.ItemIndexOf(DefaultSource);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			okButton = new TwButton();
			cancelButton = new TwButton();
			scannerListBox = new TwListBox();
			twLanguageComponent = new TwLanguageComponent(components);
			ContainterForm.SuspendLayout();
			SuspendLayout();
			ContainterForm.BackColor = Color.White;
			ContainterForm.ClientSize = new Size(519, 379);
			ContainterForm.Controls.Add(scannerListBox);
			ContainterForm.Controls.Add(cancelButton);
			ContainterForm.Controls.Add(okButton);
			okButton.BackColor = Color.FromArgb(0, 120, 215);
			okButton.ConfirmButtonStyle = true;
			okButton.FlatAppearance.BorderSize = 0;
			okButton.FlatAppearance.MouseOverBackColor = Color.FromArgb(0, 120, 215);
			okButton.FlatStyle = FlatStyle.Flat;
			okButton.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
			okButton.ForeColor = Color.White;
			okButton.Location = new Point(363, 295);
			okButton.Name = "okButton";
			okButton.Size = new Size(140, 32);
			okButton.TabIndex = 0;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = false;
			okButton.Click += Select_Action;
			cancelButton.BackColor = Color.Silver;
			cancelButton.ConfirmButtonStyle = false;
			cancelButton.FlatAppearance.BorderSize = 0;
			cancelButton.FlatAppearance.MouseOverBackColor = Color.Silver;
			cancelButton.FlatStyle = FlatStyle.Flat;
			cancelButton.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 238);
			cancelButton.ForeColor = Color.Black;
			cancelButton.Location = new Point(363, 333);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(140, 32);
			cancelButton.TabIndex = 1;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = false;
			cancelButton.Click += Cancel_Action;
			scannerListBox.CheckboxEnabled = false;
			scannerListBox.DefaultItemIcon = null;
			scannerListBox.HeaderName = "Select Source";
			scannerListBox.HeaderVisible = true;
			scannerListBox.Items = new string[0];
			scannerListBox.Location = new Point(14, 13);
			scannerListBox.Name = "scannerListBox";
			scannerListBox.Size = new Size(343, 352);
			scannerListBox.TabIndex = 2;
			twLanguageComponent.RegistryId = TwLanguage.RegistryLanguageProductId.TSScanScanner;
			twLanguageComponent.TranslationStringsTypes = null;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(521, 413);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			LanguageComponent = twLanguageComponent;
			Name = "TSScan3SelectSource";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "TSScan3 Select Source";
			Load += TSScan3SelectSource_Load;
			ContainterForm.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Stays -1 when the dialog is closed by Cancel or any other way than pressing OK.
		/// </summary>
		public int SelectedSourceIndex = -1;

		private IContainer components;

		private TwButton cancelButton;

		private TwButton okButton;

		private TwListBox scannerListBox;

		private TwLanguageComponent twLanguageComponent;

		private string[] sourceList;

		private string defaultSource;
	}
}
