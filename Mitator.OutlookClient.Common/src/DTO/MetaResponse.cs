/*
 * Holds label texts per locale as plain settable properties: a wrapper lists Translations, each
 * pairing a Locale string with a Properties object of label strings.
 */
using System.Collections.Generic;

namespace Mitator.OutlookClient.Common.DTO
{
    public class TranslationsWithLocale
    {
        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<Translations> Translations { get; set; }
    }

    public class Translations
    {
        public Properties Properties { get; set; }
        /// <summary>
        /// Any string is accepted; nothing here checks its format.
        /// </summary>
        public string Locale { get; set; }
    }

    public class Properties
    {
        public string LabelTitle { get; set; }
        public string LabelCreated { get; set; }
        public string LabelState { get; set; }
        public string LabelSubjects { get; set; }
        public string LabelModified { get; set; }
        public string LabelLastContributor { get; set; }
        public string LabelVersion { get; set; }
        public string LabelNature { get; set; }
        public string LabelCreator { get; set; }
        public string LabelCoverage { get; set; }
    }
}
