/*
 * Declares the sort order enum (Ascending = 0, Descending = 1) and a click callback delegate that
 * receives the sender.
 */
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Microsoft.Win32;
using Microsoft.WindowsMobile.PocketOutlook;
using MichyPrima.ManilaDotNetSDK;


namespace ManilaBirthday
{
    public enum SortDirection
    {
        Ascending = 0,
        Descending = 1
    };

    #region Event Delegates

    public delegate void ItemOnClickDelegate(object sender);
    #endregion
}
