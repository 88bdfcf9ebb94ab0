/*
 * Holds the handlers of the reminder settings dialog, whose controls the designer part builds. Its
 * control fields are public so the caller can preset and read the chosen time, mode and day count.
 * Checking either box unchecks the other and switches the days spinner on or off. The input panel
 * is raised while the time picker or spinner has focus and is lowered on OK or Cancel. OK and
 * Cancel set DialogResult before closing, so a caller can use ShowDialog's result to decide
 * whether to read the values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ManilaBirthday
{
    public partial class frmReminderSettings : Form
    {
        public MichyPrima.ManilaDotNetSDK.ManilaCheckBox mcb_ThisDay;
        public MichyPrima.ManilaDotNetSDK.ManilaHeader ReminderSettingsHeader;
        public Label lb_ReminderTime;
        public MichyPrima.ManilaDotNetSDK.ManilaCheckBox mcb_DaysBefore;


        public DateTimePicker dtp_Time;
        public NumericUpDown ud_DaysBefore;
        public Label lb_ThisDay;
        public Label lb_DaysBefore;

        public frmReminderSettings()
        {
            InitializeComponent();

            this.lb_ReminderTime.Font = new System.Drawing.Font("Helvetica Neue OTS", 14F, System.Drawing.FontStyle.Regular);
            this.lb_ThisDay.Font = new System.Drawing.Font("Helvetica Neue OTS", 14F, System.Drawing.FontStyle.Regular);
            this.lb_DaysBefore.Font = new System.Drawing.Font("Helvetica Neue OTS", 14F, System.Drawing.FontStyle.Regular);
            this.mcb_DaysBefore.Text = "xxx";

        }


        /// <summary>
        /// Only checking acts: it unchecks the other box and locks the spinner. Unchecking changes
        /// nothing, so both boxes can end up off.
        /// </summary>
        private void mcb_ThisDay_CheckStateChanged(Boolean Checked)
        {
            if (Checked)
            {
                this.mcb_DaysBefore.Checked = false;
                this.ud_DaysBefore.Enabled = false;
            }
        }
        /// <summary>
        /// Checking unlocks the spinner. Unchecking leaves the spinner enabled.
        /// </summary>
        private void mcb_DaysBefore_CheckStateChanged(Boolean Checked)
        {
            if (Checked)
            {
                this.mcb_ThisDay.Checked = false;
                this.ud_DaysBefore.Enabled = true;
            }
        }

        private void mi_ReminderSettingsOK_Click(object sender, EventArgs e)
        {
            // Lowers the soft keyboard before closing so it is not left on screen.
            this.sip.Enabled = false;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void mi_ReminderSettingsCancel_Click(object sender, EventArgs e)
        {
            this.sip.Enabled = false;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void sip_enable(object sender, EventArgs e)
        {
           sip.Enabled = true;
        }

        private void sip_disable(object sender, EventArgs e)
        {
            sip.Enabled = false;
        }

        /// <summary>
        /// The labels act as larger tap targets that toggle their check boxes.
        /// </summary>
        private void lb_ThisDay_Click(object sender, EventArgs e)
        {
            mcb_ThisDay.Checked = !mcb_ThisDay.Checked;
        }

        private void lb_DaysBefore_Click(object sender, EventArgs e)
        {
            mcb_DaysBefore.Checked = !mcb_DaysBefore.Checked;
        }



    }
}
