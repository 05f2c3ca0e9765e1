using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// A public static class IconManager with functionalities like add, rename  and remove of icon.
    /// </summary>
    public static class IconManager
    {
        #region private fields

        /// <summary>
        /// Default Drum Icon
        /// </summary>
        private const string DrumIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
			<Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
			<Canvas Width=""100"" Height=""100"">
					<Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
						<Path.Fill>
							<LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
								<LinearGradientBrush.GradientStops>
									<GradientStop Offset=""0.00"" Color=""#ff57585a""/>
									<GradientStop Offset=""0.53"" Color=""#ffffffff""/>
									<GradientStop Offset=""1.00"" Color=""#ff57585a""/>
								</LinearGradientBrush.GradientStops>
								<LinearGradientBrush.Transform>
									<MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
								</LinearGradientBrush.Transform>
							</LinearGradientBrush>
						</Path.Fill>
					</Path>
				</Canvas>
			</Viewbox>";

        /// <summary>
        /// Library Icon string dictionary
        /// </summary>
        private static readonly Dictionary<string, string> LibraryIconStringDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Library Icon dictionary
        /// </summary>
        private static readonly Dictionary<string, object> LibraryIconDictionary = new Dictionary<string, object>();

        #endregion private fields

        #region NET Properties

        /// <summary>
        /// Checks if it is a Simulation Library
        /// </summary>
        private static bool IsSimulationLibrary
        {
            get
            {
                ILibrary library = ServerFactory.ClientDataModel.LibraryManager.ActiveLibrary;
                return (library != null) && library.PrimaryKeyInfo.InSimulationNamespace;
            }
        }

        /// <summary>
        /// Gets the default drum icon.
        /// </summary>
        public static Object GetDefaultIcon
        {
            get { return ParseIcon(DrumIcon) as Viewbox; }
        }

        /// <summary>
        /// Gets the default icon string.
        /// </summary>
        public static string GetDefaultIconString
        {
            get { return DrumIcon; }
        }

        /// <summary>
        /// Gets the library icon string dictionary.
        /// </summary>
        /// <value>The library icon string dictionary.</value>
        public static Dictionary<string, string> GetLibraryIconStringDictionary
        {
            get { return LibraryIconStringDictionary; }
        }

        /// <summary>
        /// Gets the library icon dictionary.
        /// </summary>
        /// <value>The library icon dictionary.</value>
        public static Dictionary<string, object> GetLibraryIconDictionary
        {
            get { return LibraryIconDictionary; }
        }

        #endregion NET Properties

        #region private functions

        /// <summary>
        /// Adds a library icon to library dictionary
        /// </summary>
        /// <param name="templatePrimaryKeyFullName">
        /// Template primary key full name
        /// </param>
        /// <param name="value">
        /// Value of the icon dictionary
        /// </param>
        public static void AddLibraryIcon(string templatePrimaryKeyFullName, string value)
        {
            string key = templatePrimaryKeyFullName;
            LibraryIconStringDictionary[key] = value;
            LibraryIconDictionary[key] = ParseIcon(value);
        }

        /// <summary>
        /// Gets the library icon from libraryIconDictionary 
        /// </summary>
        /// <param name="templatePrimaryKeyFullName">
        ///  templatePrimaryKeyFullName
        /// </param>
        /// <returns>clone icon if present in library icon dictionary else default icon is cloned</returns>
        public static Object GetLibraryIcon(string templatePrimaryKeyFullName)
        {
            Ixvoto.Utilities.AssertUtilities.IsNotNullOrEmpty(templatePrimaryKeyFullName, string.Empty);
            if (!LibraryIconDictionary.ContainsKey(templatePrimaryKeyFullName))
            {
                return GetDefaultIcon as Viewbox;
            }

            string key = templatePrimaryKeyFullName;
            return CloneIcon(LibraryIconStringDictionary[key]);
        }

        /// <summary>
        /// Clones the icon.
        /// </summary>
        /// <param name="iconStream">
        /// Icon stream
        /// </param>
        /// <returns>
        /// Cloned UI element
        /// </returns>
        private static Viewbox CloneIcon(string iconStream)
        {
            return ParseIcon(iconStream) as Viewbox;
        }

        /// <summary>
        /// Load icon from stream
        /// </summary>
        /// <param name="value">
        /// Icon stream
        /// </param>
        /// <returns>
        /// UI element
        /// </returns>
        private static object ParseIcon(string value)
        {
            object icon;
            try
            {
                icon = XamlReader.Parse(value);
                SetViewBoxProperties(icon as Viewbox);
            }
            catch (XamlParseException ex)
            {
                throw new IconException("Error at loading Icon : {0}", ex.InnerException);
            }

            return icon;
        }

        /// <summary>
        /// Sets and Populates the Element properties
        /// </summary>
        /// <param name="vb">ViewBox vb containing the element properties</param>
        private static void SetViewBoxProperties(Viewbox vb)
        {
            if (vb != null)
            {
                vb.Stretch = Stretch.Fill;
                vb.IsHitTestVisible = false;
            }
        }

        #endregion private funtions

        #region Auxiliary functions

        #region Public Methods

        /// <summary>
        /// Remove the icon based on Primary Key FullName from library icon dictionary
        /// </summary>
        /// <param name="primaryKeyInfoFullName">
        /// Primary Key Full Name
        /// </param>
        public static void RemoveIcon(string primaryKeyInfoFullName)
        {
            LibraryIconStringDictionary.Remove(primaryKeyInfoFullName);
            LibraryIconDictionary.Remove(primaryKeyInfoFullName);
        }

        /// <summary>
        ///  Rename icon based on Primary Key FullName key in library icon dictionary
        /// </summary>
        /// <param name="primaryKeyInfoFullName">
        /// Primary Key Full Name
        /// </param>
        /// <param name="newModelName">
        /// New name of the model
        /// </param>
        /// <param name="newLibraryName">
        /// New name of the Library
        /// </param>
        public static void RenameIconDictionaryKey(string primaryKeyInfoFullName, string newModelName, string newLibraryName)
        {
            // update library icon dictionary
            string key = primaryKeyInfoFullName;
            string value;
            if (!LibraryIconStringDictionary.TryGetValue(key, out value))
            {
                return;
            }

            LibraryIconStringDictionary.Remove(key);
            LibraryIconDictionary.Remove(key);

            string libraryName = newLibraryName;
            if (string.IsNullOrEmpty(newLibraryName))
            {
                ILibrary library = ServerFactory.ClientDataModel.LibraryManager.ActiveLibrary;
                libraryName = library.Name;
            }

            AddLibraryIcon((IsSimulationLibrary ? "Sim:" : "Lib:") + libraryName + "." + newModelName, value);
        }

        /// <summary>
        /// Update new libray name after rename of the library
        /// </summary>
        /// <param name="newLibraryName">
        /// Name of the new Library
        /// </param>
        /// <param name="library">
        /// Library with the model collection
        /// </param>
        public static void UpdateIconKeysAfterRenamingLibrary(string newLibraryName, ILibrary library)
        {
            foreach (IModel model in library.Models)
            {
                RenameIconDictionaryKey(model.PrimaryKeyInfo.FullName, model.Name, newLibraryName);
            }
        }

        /// <summary>
        ///  Reset Update flag of all Simulation's Owner Model
        /// </summary>
        /// <param name="modelFullName">
        /// Model Full Name of the template
        /// </param>
        public static void ResetOwnerIconUpdateSwitch(string modelFullName)
        {
            foreach (var simulation in ServerFactory.ClientDataModel.OpenSims)
            {
                SetIconUpdateSwitch(modelFullName, simulation);
            }
        }

        /// <summary>
        /// Clears the IsModelIconUpdated flag of the main flowsheet submodels of the given template
        /// </summary>
        /// <param name="modelFullName">
        /// Template Model full name
        /// </param>
        /// <param name="simulation">
        /// Simulation
        /// </param>
        private static void SetIconUpdateSwitch(string modelFullName, ISimulation simulation)
        {
            foreach (IModel submodel in simulation.MainFlowsheet.Submodels)
            {
                if (submodel.FullModelType.Equals(modelFullName, StringComparison.Ordinal))
                {
                    submodel.IsModelIconUpdated = false;
                }
            }
        }

        /// <summary>
        /// Clear the icon dictionary
        /// </summary>
        public static void ClearIcons()
        {
            LibraryIconDictionary.Clear();
            LibraryIconStringDictionary.Clear();
        }
        #endregion Public Methods

        #endregion Auxiliary functions
    }
}
