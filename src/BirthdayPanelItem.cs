/*
 * Plain list row that carries its birthdayContact, which Item_OnClick reads to open the matching
 * contact when the row is tapped.
 */
using MichyPrima.ManilaDotNetSDK;

namespace ManilaBirthday
{
    public class BirthdayPanelItem : ManilaPanelItem
    {
        birthdayContact _birthdayContact = null;

        public BirthdayPanelItem(birthdayContact BirthdayContact)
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
