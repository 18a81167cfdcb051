/*
 * Implements a one-way WPF value converter that turns a fixed set of field-name keys into
 * localized labels. Convert lazily builds its dependencies on the first non-empty input: feature
 * settings loaded from storage, the document integrator singleton, and the translation set it
 * returns. Translate then reduces the configured language to its prefix, picks the matching locale
 * and maps the key to one label property. At every step where data is missing, the incoming value
 * is returned unchanged.
 */
namespace Mitator.OutlookClient.Presentation.Converter
{
    using System;
    using System.Linq;
    using System.Windows.Data;

    using Mitator.OutlookClient.Common.DTO;
    using Common.Settings;
    using Integration;
    using Integration.Interface;


    public class TranslationConverter : IValueConverter
    {
        private FeatureSettings m_featureSettings;

        private TranslationsWithLocale m_TranslationsWithLocale;
        private IDocumentIntegrator m_documentIntegrator;
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws for a non-string value; null or an empty string is handed back as
            // is.
            var toTranslate = (string)value;
            if (string.IsNullOrEmpty(toTranslate))
            {
                return value;
            }
            
            // Settings are created and loaded once per converter instance, and later calls reuse
            // that loaded object.
            if (this.m_featureSettings == null)
            {
                this.m_featureSettings = new FeatureSettings();
                this.m_featureSettings.Load();
            }

            if (this.m_documentIntegrator == null) {
                this.m_documentIntegrator = DocumentIntegrator.Instance;
            }

            // Only a non-null result is cached, so a null from GetTranslations is fetched again on
            // the next call.
            if (this.m_TranslationsWithLocale == null)
            {
                this.m_TranslationsWithLocale = m_documentIntegrator.GetTranslations();
            }

            if (this.m_TranslationsWithLocale == null || !this.m_TranslationsWithLocale.Translations.Any())
            {
                return value;
            }

            return this.Translate(value, toTranslate, this.m_featureSettings.Language, this.m_TranslationsWithLocale);
        }
        
        /// <summary>
        /// Only one-way conversion is supported; calling this always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns originalValue whenever the language, the locale match, the key or the label is
        /// missing.
        /// </summary>
        internal object Translate(object originalValue, string stringValue, string language, TranslationsWithLocale translations)
        {
            // get current language
            if (string.IsNullOrEmpty(language))
            {
                return originalValue;
            }
            // Takes the text before the first underscore, otherwise before the first hyphen,
            // otherwise the whole string: "de_DE" gives "de", "en-US" gives "en" and "fr" stays
            // "fr".
            var separatorIndex = language.IndexOf("_");
            var currentLanguage = separatorIndex >= 0 ? language.Substring(0, separatorIndex) : string.Empty;
            if (string.IsNullOrEmpty(currentLanguage))
            {
                separatorIndex = language.IndexOf("-");
                currentLanguage = separatorIndex >= 0 ? language.Substring(0, separatorIndex) : language;
            }

            // The first translation whose Locale equals the prefix exactly wins.
            var translation = translations.Translations.FirstOrDefault(x => x.Locale == currentLanguage);

            if (translation == null)
            {
                return originalValue;
            }

            string content = null;
            // Keys must match one of these names exactly; any other string is returned
            // untranslated.
            switch (stringValue)
            {
                case "Title":
                    content = translation.Properties.LabelTitle;
                    break;

                case "Modified":
                    content = translation.Properties.LabelModified;
                    break;

                case "Coverage":
                    content = translation.Properties.LabelCoverage;
                    break;

                case "Created":
                    content = translation.Properties.LabelCreated;
                    break;

                case "Creator":
                    content = translation.Properties.LabelCreator;
                    break;

                case "LastContributor":
                    content = translation.Properties.LabelLastContributor;
                    break;

                case "Nature":
                    content = translation.Properties.LabelNature;
                    break;
                
                case "State":
                    content = translation.Properties.LabelState;
                    break;

                case "Subjects":
                    content = translation.Properties.LabelSubjects;
                    break;
                
                case "Version":
                    content = translation.Properties.LabelVersion;
                    break;

                default:
                    return originalValue;
            }

            // A key with no label in the chosen locale falls back to the original value.
            return content ?? originalValue;
        }
    }
}
