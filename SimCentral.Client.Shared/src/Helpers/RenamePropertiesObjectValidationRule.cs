/*
 * Rejects an empty name in the properties tool window, but only when the view resolved from the
 * service container reports an engineering type other than ModelView. The error text is a resource
 * format string filled with that type, and null or non-empty input always passes because no
 * character checks are made here.
 */
using System.Globalization;
using System.Windows.Controls;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Resources;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for rename textbox in Properties toolwindow
    /// </summary>
    public class RenamePropertiesObjectValidationRule : ValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Validation Override Method
        /// </summary>
        /// <param name="value">current textbox value</param>
        /// <param name="cultureInfo">culture info</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value skips every check and is reported as valid.
            if (value != null)
            {
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    // The view is resolved again on each empty value, so the check follows
                    // whichever view the container returns at that moment.
                    IObjectPropertiesView propertyToolWindow = DependencyContainer.ServiceProvider.GetService<IObjectPropertiesView>(DependencyContainer.ServiceProvider.Instance);
                    // If no view is resolved, or the view shows ModelView, an empty name is
                    // accepted.
                    if (propertyToolWindow != null && propertyToolWindow.EngType != EngineeringType.ModelView)
                    {
                        // The message is formatted with the invariant culture, and the engineering
                        // type value is inserted into the resource format.
                        return new ValidationResult(false, string.Format(CultureInfo.InvariantCulture, Resource.ErrorMessageForObjectRename, propertyToolWindow.EngType));
                    }
                }
            }

            return new ValidationResult(true, null);
        }

        #endregion
    }
}
