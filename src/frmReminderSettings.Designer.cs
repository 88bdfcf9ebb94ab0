using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ManilaBirthday
{
    partial class frmReminderSettings : System.Windows.Forms.Form
    {
        #region Designer Form Code

        /// <summary>
        /// Overrides dispose to clean up the component list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        private System.Windows.Forms.MainMenu mm_ReminderSettings;
        private IContainer components;
        private System.Windows.Forms.MenuItem mi_ReminderSettingsCancel;
        private System.Windows.Forms.MenuItem mi_ReminderSettingsOK;
        private Microsoft.WindowsCE.Forms.InputPanel sip;
        
        //helper code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mm_ReminderSettings = new System.Windows.Forms.MainMenu();
            this.mi_ReminderSettingsCancel = new System.Windows.Forms.MenuItem();
            this.mi_ReminderSettingsOK = new System.Windows.Forms.MenuItem();
            this.ReminderSettingsHeader = new MichyPrima.ManilaDotNetSDK.ManilaHeader();
            this.mcb_ThisDay = new MichyPrima.ManilaDotNetSDK.ManilaCheckBox();
            this.dtp_Time = new System.Windows.Forms.DateTimePicker();
            this.lb_ReminderTime = new System.Windows.Forms.Label();
            this.mcb_DaysBefore = new MichyPrima.ManilaDotNetSDK.ManilaCheckBox();
            this.ud_DaysBefore = new System.Windows.Forms.NumericUpDown();
            this.lb_ThisDay = new System.Windows.Forms.Label();
            this.lb_DaysBefore = new System.Windows.Forms.Label();
            this.sip = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // mm_ReminderSettings
            // 
            this.mm_ReminderSettings.MenuItems.Add(this.mi_ReminderSettingsCancel);
            this.mm_ReminderSettings.MenuItems.Add(this.mi_ReminderSettingsOK);
            // 
            // mi_ReminderSettingsCancel
            // 
            this.mi_ReminderSettingsCancel.Text = "Cancel";
            this.mi_ReminderSettingsCancel.Click += new System.EventHandler(this.mi_ReminderSettingsCancel_Click);
            // 
            // mi_ReminderSettingsOK
            // 
            this.mi_ReminderSettingsOK.Text = "OK";
            this.mi_ReminderSettingsOK.Click += new System.EventHandler(this.mi_ReminderSettingsOK_Click);
            // 
            // ReminderSettingsHeader
            // 
            this.ReminderSettingsHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.ReminderSettingsHeader.Location = new System.Drawing.Point(0, 0);
            this.ReminderSettingsHeader.Name = "ReminderSettingsHeader";
            this.ReminderSettingsHeader.Size = new System.Drawing.Size(480, 48);
            // 
            // mcb_ThisDay
            // 
            this.mcb_ThisDay.Location = new System.Drawing.Point(20, 163);
            this.mcb_ThisDay.Name = "mcb_ThisDay";
            this.mcb_ThisDay.Size = new System.Drawing.Size(41, 43);
            this.mcb_ThisDay.TabIndex = 7;
            this.mcb_ThisDay.Text = "this day";
            this.mcb_ThisDay.CheckStateChanged += new MichyPrima.ManilaDotNetSDK.ManilaCheckBox.CheckStateChangedEventHandler(this.mcb_ThisDay_CheckStateChanged);
            // 
            // dtp_Time
            // 
            this.dtp_Time.CustomFormat = "HH:mm";
            this.dtp_Time.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.dtp_Time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_Time.Location = new System.Drawing.Point(271, 79);
            this.dtp_Time.Name = "dtp_Time";
            this.dtp_Time.Size = new System.Drawing.Size(197, 53);
            this.dtp_Time.TabIndex = 8;
            this.dtp_Time.Value = new System.DateTime(2010, 1, 22, 9, 0, 0, 0);
            this.dtp_Time.GotFocus += new System.EventHandler(this.sip_enable);
            this.dtp_Time.LostFocus += new System.EventHandler(this.sip_disable);
            // 
            // lb_ReminderTime
            // 
            this.lb_ReminderTime.BackColor = System.Drawing.Color.LightGray;
            this.lb_ReminderTime.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lb_ReminderTime.Location = new System.Drawing.Point(20, 79);
            this.lb_ReminderTime.Name = "lb_ReminderTime";
            this.lb_ReminderTime.Size = new System.Drawing.Size(245, 59);
            this.lb_ReminderTime.Text = "at Time";
            // 
            // mcb_DaysBefore
            // 
            this.mcb_DaysBefore.Location = new System.Drawing.Point(20, 237);
            this.mcb_DaysBefore.Name = "mcb_DaysBefore";
            this.mcb_DaysBefore.Size = new System.Drawing.Size(41, 45);
            this.mcb_DaysBefore.TabIndex = 10;
            this.mcb_DaysBefore.Text = "days befor";
            this.mcb_DaysBefore.CheckStateChanged += new MichyPrima.ManilaDotNetSDK.ManilaCheckBox.CheckStateChangedEventHandler(this.mcb_DaysBefore_CheckStateChanged);
            // 
            // ud_DaysBefore
            // 
            this.ud_DaysBefore.BackColor = System.Drawing.Color.White;
            this.ud_DaysBefore.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.ud_DaysBefore.Location = new System.Drawing.Point(347, 229);
            this.ud_DaysBefore.Maximum = new decimal(new int[] {
                7,
                0,
                0,
                0});
            this.ud_DaysBefore.Minimum = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.ud_DaysBefore.Name = "ud_DaysBefore";
            this.ud_DaysBefore.Size = new System.Drawing.Size(121, 53);
            this.ud_DaysBefore.TabIndex = 11;
            this.ud_DaysBefore.Value = new decimal(new int[] {
                1,
                0,
                0,
                0});
            this.ud_DaysBefore.GotFocus += new System.EventHandler(this.sip_enable);
            this.ud_DaysBefore.LostFocus += new System.EventHandler(this.sip_disable);
            // 
            // lb_ThisDay
            // 
            this.lb_ThisDay.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lb_ThisDay.Location = new System.Drawing.Point(76, 160);
            this.lb_ThisDay.Name = "lb_ThisDay";
            this.lb_ThisDay.Size = new System.Drawing.Size(392, 43);
            this.lb_ThisDay.Text = "this day";
            this.lb_ThisDay.Click += new System.EventHandler(this.lb_ThisDay_Click);
            // 
            // lb_DaysBefore
            // 
            this.lb_DaysBefore.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lb_DaysBefore.Location = new System.Drawing.Point(76, 232);
            this.lb_DaysBefore.Name = "lb_DaysBefore";
            this.lb_DaysBefore.Size = new System.Drawing.Size(245, 50);
            this.lb_DaysBefore.Text = "days before";
            this.lb_DaysBefore.Click += new System.EventHandler(this.lb_DaysBefore_Click);
            // 
            // frmReminderSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.LightGray;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.lb_ThisDay);
            this.Controls.Add(this.lb_DaysBefore);
            this.Controls.Add(this.ud_DaysBefore);
            this.Controls.Add(this.mcb_DaysBefore);
            this.Controls.Add(this.lb_ReminderTime);
            this.Controls.Add(this.dtp_Time);
            this.Controls.Add(this.mcb_ThisDay);
            this.Controls.Add(this.ReminderSettingsHeader);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mm_ReminderSettings;
            this.Name = "frmReminderSettings";
            this.Text = "Reminder Settings";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
