/*
 * Check box list row that carries the birthdayContact it was built from, so the list control's
 * click, count and selection code can reach that contact.
 */
using MichyPrima.ManilaDotNetSDK;

namespace ManilaBirthday
{
    public class BirthdayPanelCheckBoxItem : ManilaPanelCheckBoxItem
    {
        birthdayContact _birthdayContact = null;

       public BirthdayPanelCheckBoxItem(birthdayContact BirthdayContact)
            : base()
        {
            this._birthdayContact = BirthdayContact;
        }

        public birthdayContact BirthdayContact
        {
            get { return this._birthdayContact; }
        }
    }
}
