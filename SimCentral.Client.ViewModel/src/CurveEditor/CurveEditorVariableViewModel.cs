/*
 * Exposes a CurveTypeVariable's interpolation type and common-image flag as bindable properties
 * for the curve editor. Edits are sent with UpdateValueOnServer and are not written to the model
 * directly. Model PropertyChanged events are routed through mappings computed once in the static
 * constructor, so dependent view-model properties refresh when the server-side change arrives.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataModel;
using System.ComponentModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.CurveEditor
{
    public class CurveEditorVariableViewModel : EditorBaseVariableViewModel
    {
        private static readonly Dictionary<string, List<string>> _propertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> _methodsMapping;

        static CurveEditorVariableViewModel()
        {
            _propertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CurveEditorVariableViewModel>();
            _methodsMapping = NotificationObjectMapper.GetMethodsMapping<CurveEditorVariableViewModel>();
        }

        public CurveEditorVariableViewModel(CurveTypeVariable variable, IClientDataModel clientDataModel) : base(variable, clientDataModel)
        {
            CurveTypeVariable = variable;
            // This subscription lasts as long as the variable raises events; the shown code never
            // removes it.
            CurveTypeVariable.PropertyChanged += GenericModelPropertyChanged;
        }

        public CurveTypeVariable CurveTypeVariable { get; }

        /// <summary>
        /// A new list is built on each access, and Spline is its only choice.
        /// </summary>
        public static IReadOnlyList<string> InterpolationTypeChoices => new List<string>
        {
            nameof(InterpolationTypes.Spline)
        };

        [DependsOn(nameof(CurveTypeVariable.InterpolationType))]
        public string Interpolation
        {
            // Shows the enum value's name. The setter compares against that same text, so choosing
            // the current type makes no server call.
            get { return CurveTypeVariable.InterpolationType.ToString(); }
            set
            {
                if (value != CurveTypeVariable.InterpolationType.ToString())
                {
                    CurveTypeVariable.UpdateValueOnServer(nameof(CurveTypeVariable.InterpolationType), value);
                }
            }
        }

        [DependsOn(nameof(CurveTypeVariable.CommonImage))]
        public bool CommonImage
        {
            get { return CurveTypeVariable.CommonImage; }
            set
            {
                if (value != CurveTypeVariable.CommonImage)
                {
                    var dict = new Dictionary<string, bool>
                    {
                        {nameof(CurveTypeVariable.CommonImage), value}
                    };

                    // Turning CommonImage off while ShowCurveSet is true sends both as false in
                    // one update. Turning it on leaves ShowCurveSet unchanged.
                    if (!value && CurveTypeVariable.ShowCurveSet)
                    {
                        dict.Add(nameof(CurveTypeVariable.ShowCurveSet), value);
                    }

                    CurveTypeVariable.UpdateValueOnServer(dict);
                }
            }
        }

        /// <summary>
        /// Looks up the changed model property in the shared mappings, then raises the mapped
        /// view-model notifications and invokes the mapped methods.
        /// </summary>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(_propertiesMapping, args);
            MappedMethodInvoke(_methodsMapping, args);
        }
    }
}
