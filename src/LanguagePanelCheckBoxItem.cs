/*
 * Check box list row holding a language string fixed at construction, stored by the list control
 * and read back through Language.
 */
using System;
using MichyPrima.ManilaDotNetSDK;

namespace ManilaBirthday
{
    public class LanguagePanelCheckBoxItem : ManilaPanelCheckBoxItem
    {
        String _language = "";

        public LanguagePanelCheckBoxItem(String language)
            : base()
        {
            this._language = language;
        }

        public String Language
        {
            get { return this._language; }
        }

    }
}
