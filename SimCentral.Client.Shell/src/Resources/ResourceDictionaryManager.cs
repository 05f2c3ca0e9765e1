namespace SimCentral.Client.Shell.Resources
{
    using System;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Factory;
    using System.Windows;
    using System.Windows.Media;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.ViewModel.Utilities;

    /// <summary>
    /// This resource dictionary manager is used to create resource dictionaries to the colors, fonts etc.
    /// </summary>
    public static class ResourceDictionaryManager
    {
        #region Variable

        /// <summary>
        /// Generic resources dictionary  
        /// </summary>
        private static ResourceDictionary genericResourcesDictionary;

        /// <summary>
        /// Xaml icons dictionary
        /// </summary>
        private static ResourceDictionary iconsDictionary;

        /// <summary>
        /// Fonts and colors dictionary
        /// </summary>
        private static ResourceDictionary fontsAndColorsDictionary;

        /// <summary>
        /// Canvas template dictionary
        /// </summary>
        private static ResourceDictionary canvasTemplateDictionary;

        /// <summary>
        /// Light style dictionary
        /// </summary>
        private static ResourceDictionary lightStyleDictionary;

        /// <summary>
        /// Badging style dictionary
        /// </summary>
        private static ResourceDictionary badgingStyleDictionary;

        /// <summary>
        /// IOM style dictionary
        /// </summary>
        private static ResourceDictionary iomStyleDictionary;

        /// <summary>
        /// Badge datapresenter Dictionary
        /// </summary>
        private static ResourceDictionary badgedataPresenterDictionary;

        private static ResourceDictionary simManagerStyleDictionary;
        #endregion Variable

        /// <summary>
        /// Sim manager user control style dictionary
        /// </summary>
        public static ResourceDictionary SimManagerStyleDictionary
        {
            get { return GetDictionary("/SimCentral.Client.Shell;component/Resources/GenericStyles/SimManagerStyles.xaml", ref simManagerStyleDictionary); }
        }
        private static ResourceDictionary editorsStyleDictionary;

        /// <summary>
        /// Editors style dictionary
        /// </summary>
        public static ResourceDictionary TypeEditorsStyleDictionary
        {
            get { return GetDictionary("/SimCentral.Client.Shell;component/Resources/GenericStyles/EditorsStyleDictionary.xaml", ref editorsStyleDictionary); }
        }

        /// <summary>
        /// Builds each dictionary once, on first access. Setting Source loads the XAML then, and a
        /// bad path throws at that point. Later calls return the cached instance, so every merge
        /// shares one object.
        /// </summary>
        private static ResourceDictionary GetDictionary(string xamlUriString, ref ResourceDictionary dictionary)
        {
            if (dictionary == null)
            {
                dictionary = new ResourceDictionary();
                dictionary.Source = new Uri(xamlUriString, UriKind.RelativeOrAbsolute);
            }

            return dictionary;
        }

        #region Dictionary Instance
        /// <summary>
        /// Gets generic resources dictionary  
        /// </summary>
        public static ResourceDictionary GenericResourcesDictionary
        {
            get { return GetDictionary("/SimCentral.Client.Shell;component/Resources/GenericStyles/Resources.xaml", ref genericResourcesDictionary); }
        }

        /// <summary>
        /// Gets xaml icons dictionary
        /// </summary>
        public static ResourceDictionary IconsDictionary
        {
            get { return GetDictionary("/SimCentral.Client.View;component/Resources/Icons/XamlIcons.xaml", ref iconsDictionary); }
        }

        /// <summary>
        /// Gets canvas template dictionary
        /// </summary>
        public static ResourceDictionary CanvasTemplateDictionary
        {
            get { return GetDictionary("/SimCentral.Client.Shell;component/Resources/GenericStyles/CanvasTemplate.xaml", ref canvasTemplateDictionary); }
        }

        /// <summary>
        /// Gets fonts and colors dictionary
        /// </summary>
        public static ResourceDictionary FontsAndColorsDictionary
        {
            get { return GetDictionary("/SimCentral.Client.View;component/Resources/FontsAndColorsDictionary.xaml", ref fontsAndColorsDictionary); }
        }

        /// <summary>
        /// Gets light style dictionary
        /// </summary>
        public static ResourceDictionary LightStyleDictionary
        {
            get { return GetDictionary("/SimCentral.Client.Shell;component/Resources/IOMLightStyle.xaml", ref lightStyleDictionary); }
        }

        /// <summary>
        ///Gets badging style dictionary
        /// </summary>
        /// <value>The badging style dictionary.</value>
        public static ResourceDictionary BadgingStyleDictionary
        {
            get { return GetDictionary("/SimCentral.Client.View;component/Resources/GenericStyles/BadgingStyles.xaml", ref badgingStyleDictionary); }
        }

        /// <summary>
        ///Gets data presenter style dictionary for badging
        /// </summary>
        /// <value>The datapresenter style for dictionary badge.</value>
        public static ResourceDictionary DataPresenterStyleDictionary
        {
            get { return GetDictionary("/SimCentral.Client.View;component/Resources/GenericStyles/BadgeDataPresenterStyle.xaml", ref badgedataPresenterDictionary); }
        }

        /// <summary>
        /// Gets style dictionary
        /// </summary>
        /// <param name="resourceManager"> Instance of resource manager </param>
        public static ResourceDictionary GetStyleDictionary(IResourceManager resourceManager)
        {
            // Only the first call reads preferences and applies the theme. Later calls ignore
            // resourceManager and return the cached instance.
            if (iomStyleDictionary == null)
            {
                // Created before ApplyTheme because UpdateStyle does nothing while this field is
                // null.
                iomStyleDictionary = new ResourceDictionary();

                // Null preferences fall back to the defaults. Preferences are pushed to the data
                // model even when the theme name doesn't parse.
                var userPref = ApplicationUtilities.ReadUserPreferences(resourceManager);
                userPref = userPref ?? ApplicationUtilities.ApplyDefaultPreferences();

                // An unparsable theme name leaves the dictionary empty with no Source. Then
                // ThemeBackground is white and GetResourceDictionaryKeyValue returns an empty
                // string.
                if (Enum.TryParse(userPref.SelectedTheme, out CommonConstants.Theme selectedTheme))
                {
                    ApplyTheme(selectedTheme);
                }

                // Make sure client server data model's preferences are same as user preferences
                ServerFactory.ClientDataModel.Preferences = userPref;
            }

            return iomStyleDictionary;
        }

        /// <summary>
        /// Gets selection background color type-casted to Color
        /// </summary>
        public static Color ThemeBackground
        {
            get
            {
                // White is used until a theme has been loaded, and also when the stored value is
                // not a valid colour.
                Color themeBackGroundColor = Colors.White;
                if (iomStyleDictionary != null && iomStyleDictionary.Source != null)
                {
                    string colorCode = iomStyleDictionary["NgSCanvasBackground"].ToString();
                    if (ApplicationUtilities.IsValidColor(colorCode))
                    {
                        themeBackGroundColor = (Color)ColorConverter.ConvertFromString(colorCode);
                    }
                }

                return themeBackGroundColor;
            }
        }

        private static void UpdateStyle(string path)
        {
            if (iomStyleDictionary != null)
            {
                // Replacing Source reloads this one shared instance. Every resource collection
                // that merged it picks up the new theme without re-adding it.
                iomStyleDictionary.Source = new Uri(path, UriKind.RelativeOrAbsolute);
                iomStyleDictionary.Source = new Uri(path, UriKind.RelativeOrAbsolute);

                // Skipped when no WPF Application exists.
                if (Application.Current != null)
                {
                    // Both brushes are written straight into the application resources. That makes
                    // them win over any merged dictionary with the same key.
                    Application.Current.Resources["NgSMenuSubMenuBorder"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(iomStyleDictionary["NgSMenuSubMenuBorder"].ToString()));
                    Application.Current.Resources["NgSTextBlockForeGround"] = new SolidColorBrush((Color)ColorConverter.ConvertFromString(iomStyleDictionary["NgSTextBlockForeGround"].ToString()));
                }
            }
        }
        /// <summary>
        /// Has no effect until GetStyleDictionary has created the dictionary, except that any value
        /// outside the four themes still throws.
        /// </summary>
        public static void ApplyTheme(CommonConstants.Theme selectedTheme)
        {
            switch (selectedTheme)
            {
                case CommonConstants.Theme.Dark:
                    UpdateStyle("/SimCentral.Client.Shell;component/Resources/DarkTheme/IOMDarkThemeStyle.xaml");
                    break;
                case CommonConstants.Theme.Light:
                    UpdateStyle("/SimCentral.Client.Shell;component/Resources/LightTheme/IOMLightThemeStyle.xaml");
                    break;
                case CommonConstants.Theme.Green:
                    UpdateStyle("/SimCentral.Client.Shell;component/Resources/GreenTheme/IOMGreenThemeStyle.xaml");
                    break;
                case CommonConstants.Theme.Blue:
                    UpdateStyle("/SimCentral.Client.Shell;component/Resources/BlueTheme/IOMBlueThemeStyle.xaml");
                    break;
                default:
                    throw new NotImplementedException("Feature not implemented");
            }
        }

        public static string GetResourceDictionaryKeyValue(string key)
        {
            string keyValue = string.Empty;
            // Returns an empty string until a theme file has been loaded.
            if ((iomStyleDictionary != null) && (iomStyleDictionary.Source != null))
            {
                keyValue = iomStyleDictionary[key].ToString();
            }

            return keyValue;
        }
        #endregion Dictionary Instance

        /// <summary>
        /// Method to load all the dictionaries
        /// </summary>
        /// <param name="resourceManager"> Instance of resource manager </param>
        public static void EnsureResourceDictionariesAreLoaded(IResourceManager resourceManager)
        {
            //Load fonts and colors dictionary first, as all the other dictionaries refer the colors from this dictionary.
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.FontsAndColorsDictionary);
            // Merged dictionaries added later win on duplicate keys, so this order decides which
            // style applies.
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.IconsDictionary);
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.GenericResourcesDictionary);
            // The theme is chosen here on the first call, from the user's preferences.
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.GetStyleDictionary(resourceManager));
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.BadgingStyleDictionary);
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.DataPresenterStyleDictionary);
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.SimManagerStyleDictionary);
            // Unlike the other dictionaries, this one is not cached and is loaded again on every
            // call.
            Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(new Uri("/SimCentral.Client.View;component/Resources/GenericStyles/PaneToolWindowStyles.xaml", UriKind.Relative)) as ResourceDictionary);

            //*** Make sure this is the last load to make sure styles are applied to other controls as well.
            Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.TypeEditorsStyleDictionary);
        }
    }
}
