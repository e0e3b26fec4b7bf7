/*
 * A fixed-size dialog showing a progress image, a status line and a Cancel button. Callers update
 * Status and subscribe to OnClose; the Cancel button, the Escape key and any other close all reach
 * FormClosing, which forwards its arguments to those subscribers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZoneIDTrimmer.Shared;

namespace ZoneIDTrimmer.Tool
{
    public class ProgressDialog : Form
    {
        /// <summary>
        /// Backing delegate for OnClose; only this class can raise it.
        /// </summary>
        private event EventHandler onClose;

        public ProgressDialog()
        {
            this.InitializeComponent();
            this.Text = ProgramInfo.Instance.Name;
        }

        public string Status
        {
            get => this.lblStatus.Text;
            set => this.lblStatus.Text = value;
        }

        public event EventHandler OnClose
        {
            add => this.onClose += value;
            remove => this.onClose -= value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ProgressDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even while a
            // child control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void ProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Passing the FormClosingEventArgs on lets a subscriber set Cancel to keep the dialog
            // open.
            this.onClose?.Invoke(this, e);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.picProgress = new PictureBox();
            this.lblStatus = new Label();
            ((ISupportInitialize)this.picProgress).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(277, 103);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // picProgress
            // 
            this.picProgress.Image = global::ZoneIDTrimmer.Tool.Properties.Resources.Progress;
            this.picProgress.Location = new System.Drawing.Point(13, 13);
            this.picProgress.Name = "picProgress";
            this.picProgress.Size = new System.Drawing.Size(208, 40);
            this.picProgress.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picProgress.TabIndex = 1;
            this.picProgress.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(13, 60);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(339, 38);
            this.lblStatus.TabIndex = 1;
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 138);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.picProgress);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ProgressDialog";
            this.KeyUp += new KeyEventHandler(this.ProgressDialog_KeyUp);
            this.FormClosing += new FormClosingEventHandler(this.ProgressDialog_FormClosing);
            ((ISupportInitialize)this.picProgress).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private Button btnCancel;
        private PictureBox picProgress;
        private Label lblStatus;
    }
}
