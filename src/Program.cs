using System;
using System.Windows.Forms;

namespace ManilaBirthday
{
    /// <summary>
    /// Entry point; the app runs until the main birthday form closes.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new frmManilaBirthday());
        }
    }
}
