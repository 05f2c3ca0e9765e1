using System;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities.ViewModel;
namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// View model that represents the selectable state of an experimental feature.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ExperimentalFeatureViewModel : IxvotoViewModelBase
    {
        private readonly Action<string, bool> updateExperimentalFeature;

        /// <summary>
        ///  constructor
        /// </summary>
        /// <param name="name">Name of the experimental feature.</param>
        /// <param name="isOn">Controls the value of the feature.</param>
        public ExperimentalFeatureViewModel(string name, bool isOn, Action<string, bool> updateExperimentalFeature)
        {
            this.Name = name;
            // Sets the backing field directly so the update callback is not invoked during
            // construction.
            this.isOn = isOn;
            this.updateExperimentalFeature = updateExperimentalFeature;
        }

        /// <summary>
        /// Experimental feature name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Feature whose value is being controlled
        /// </summary>
        private bool isOn;

        /// <summary>
        /// Flag controlling on/off state of feature
        /// </summary>
        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;
                // The callback runs on every assignment, even when the value does not change.
                updateExperimentalFeature(Name, IsOn);
            }
        }
    }
}
