using ScoutConfig.Common;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;

    /// <summary>
    /// Acts as a help service that turns a page type into HTML text for display. ShowHelp picks an
    /// embedded resource name, reads that resource from the executing assembly and publishes the
    /// text through Text, whose notification refreshes the bound view. If the resource is missing
    /// or reading it fails, Text gets a one-line fallback that names the page type.
    /// </summary>
    public class HelpViewModel : ViewModelBase, IHelpService
    {
        #region Fields

        private string _text;
        private bool _isVisible;

        #endregion Fields

        #region Properties

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///     Загружает текст для указанного типа справки и отображает его.
        /// </summary>
        /// <param name="pageType">Тип страницы справки.</param>
        public void ShowHelp(HelpPageType pageType)
        {
            String resource;
            // Several page types share one resource: SetEmpty and SetFull both load
            // FullEmpty.html. Any other type maps by its enum name, so a value X looks for
            // ScoutConfig.PetrolX.HelpResources.X.html.
            switch (pageType)
            {
                case HelpPageType.FrqFiltration:
                case HelpPageType.PrivaDorFiltration:
                case HelpPageType.LlsFiltration:
                    resource = "ScoutConfig.PetrolX.HelpResources.Filtration.html";
                    break;
                case HelpPageType.SetEmpty:
                case HelpPageType.SetFull:
                    resource = "ScoutConfig.PetrolX.HelpResources.FullEmpty.html";
                    break;
                default:
                    resource = "ScoutConfig.PetrolX.HelpResources." + pageType + ".html";
                    break;
            }

            try
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource))
                {
                    // A null stream means the assembly has no resource with that name, so control
                    // falls through to the fallback text.
                    if (stream != null)
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            String text =
                                reader.ReadToEnd();
                            Text = text;
                            // Returning here skips the fallback, which is why only failed loads
                            // reach the code below.
                            return;
                        }
                }
            }
            catch
            {
            }
            // Reached when nothing was loaded: the resource was missing, or an exception while
            // reading was swallowed by the empty catch.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("Тип справки:" + pageType);
            Text = builder.ToString();
        }

        #endregion Methods
    }
}
