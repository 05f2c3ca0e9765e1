/*
 * Models an equation drawn on a flowsheet, adding an activity flag for each simulation mode,
 * string hide markers for its name and formula, and layout math for those labels. Keyed values
 * arriving through SetSValue are first written into the marshal-keyed properties here and then
 * passed to the base equation. When a label is hidden or shown, the two adjustment methods turn
 * its width and RotateAngle into a position shift and a new total width, consuming any width left
 * in BackingField.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FlowsheetEquation : Equation, IFlowsheetEquation
    {
        /// <summary>
        /// One static Marshaler built for this type serves every instance through SetSValue.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(FlowsheetEquation));
        private bool isActiveInProcessMode;
        private bool isActiveInDynamicsMode;
        private bool isActiveInFluidFlowMode;

        public const double InitialWidth = 140d;
        public const double InitialHeight = 30d;

        /// <summary>
        /// Gives the activity property for a simulation mode, for example Dynamics gives
        /// "IsActiveInDynamicsMode"; only these three modes have entries.
        /// </summary>
        public static readonly IReadOnlyDictionary<CommonConstants.SimulationMode, string> ModeToPropertyMapping = new Dictionary<CommonConstants.SimulationMode, string>
                                                                                                                   {
                                                                                                                       { CommonConstants.SimulationMode.Process, nameof(IsActiveInProcessMode) },
                                                                                                                       { CommonConstants.SimulationMode.FluidFlow, nameof(IsActiveInFluidFlowMode) },
                                                                                                                       { CommonConstants.SimulationMode.Dynamics, nameof(IsActiveInDynamicsMode) }
                                                                                                                   };

        public FlowsheetEquation(IModel owner, string name) : base(owner, name) { }

        public const string Hide = "Y";
        public const string NameHiddenConstant = "IsNameHidden";
        public const string FormulaHiddenConstant = "IsFormulaHidden";

        private bool isHidden;

        private string nameHidden;
        private string formulaHidden;

        /// <summary>
        /// Marshaled under "IsNameHidden", so the stored string, not the bool below, is what
        /// travels with that key; the same key is passed to SetProperty.
        /// </summary>
        [MarshalKey(NameHiddenConstant)]
        public string NameHidden
        {
            get
            {
                return nameHidden;
            }
            set
            {
                SetProperty(ref nameHidden, value, NameHiddenConstant);
            }
        }

        public bool IsNameHidden
        {
            // True only for an exact ordinal match with "Y"; null, empty or "y" all count as
            // shown.
            get { return String.Equals(nameHidden, Hide, StringComparison.Ordinal); }
        }

        [MarshalKey(FormulaHiddenConstant)]
        public string FormulaHidden
        {
            get
            {
                return formulaHidden;
            }
            set
            {
                SetProperty(ref formulaHidden, value, FormulaHiddenConstant);
            }
        }

        public bool IsFormulaHidden
        {
            get { return String.Equals(formulaHidden, Hide, StringComparison.Ordinal); }
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                SetProperty(ref isHidden, value, nameof(IsHidden));
            }
        }

         public double NameWidth { get; set; }

        public double FormulaWidth { get; set; }

        /// <summary>
        /// A width saved for a single adjustment call; both adjustment methods use it when positive
        /// and reset it to 0, so it applies once.
        /// </summary>
        public double BackingField { get; set; }

        public string PlacableName
        {
            get { return Name; }
        }

        #region Mode-related properties
        /// <summary>
        /// These three flags are the properties named by ModeToPropertyMapping.
        /// </summary>
        [MarshalKey]
        public bool IsActiveInProcessMode
        {
            get { return isActiveInProcessMode; }
            set { SetProperty(ref isActiveInProcessMode, value, nameof(IsActiveInProcessMode)); }
        }

        [MarshalKey]
        public bool IsActiveInDynamicsMode
        {
            get { return isActiveInDynamicsMode; }
            set { SetProperty(ref isActiveInDynamicsMode, value, nameof(IsActiveInDynamicsMode)); }
        }

        [MarshalKey]
        public bool IsActiveInFluidFlowMode
        {
            get { return isActiveInFluidFlowMode; }
            set
            {
                SetProperty(ref isActiveInFluidFlowMode, value, nameof(IsActiveInFluidFlowMode));
            }
        }

        #endregion Mode-related properties

        public override void SetSValue(string key, string value)
        {
            // The single pair is wrapped in a dictionary so the shared marshaler can set a
            // matching keyed property on this instance before the base class handles the same key.
            Marshaler.UnmarshalKeyedProperties(new Dictionary<string, string>() { { key, value } }, this);

            base.SetSValue(key, value);
        }

        /// <summary>
        /// Returns {x shift, y shift, width change} for toggling the name label: half the label
        /// width projected onto the rotation, negated when value is "Y". Example: NameWidth 40, no
        /// BackingField, RotateAngle 0; showing gives {20, 0, Width + 40}, hiding gives {-20, 0,
        /// Width - 40}.
        /// </summary>
        public double[] GetAdjustmentsForNameField(string value)
        {
            double originalWidth = BackingField > 0 ? BackingField : NameWidth;
            // RotateAngle is in degrees; at 90 degrees the cosine is about 0, so the whole shift
            // goes to y.
            double theta = Math.PI * RotateAngle / 180d;
            double[] arr = new double[3];
            double d = originalWidth * Math.Cos(theta) / 2;
            double dd = originalWidth * Math.Sin(theta) / 2;
            arr[0] = value == Hide ? -d : d;
            arr[1] = value == Hide ? -dd : dd;
            // Hiding subtracts NameWidth, while showing adds the width used for the shift, which
            // may come from BackingField.
            arr[2] = Width + (value == Hide ? -NameWidth : originalWidth);
            BackingField = 0;
            return arr;
        }

        public double[] GetAdjustmentsForFormulaField(string value)
        {
            // Measured formula width, never below FormulaWidth; hiding subtracts this value, while
            // showing adds width, which prefers BackingField when positive.
            double originalWidth = MeasureString(Formula, FormulaWidth);
            double width = BackingField > 0 ? BackingField : originalWidth;
            double theta = Math.PI * RotateAngle / 180d;
            double[] arr = new double[3];
            double d = width * Math.Cos(theta) / 2;
            double dd = width * Math.Sin(theta) / 2;
            arr[0] = value == Hide ? -d : d;
            arr[1] = value == Hide ? -dd : dd;
            arr[2] = Width + (value == Hide ? -originalWidth : width);
            BackingField = 0;
            return arr;
        }

        internal double MeasureString(string input, double minimumValue)
        {
            // Null or empty text falls back to the minimum, so a missing formula still reserves
            // FormulaWidth.
            if (string.IsNullOrEmpty(input))
            {
                return minimumValue;
            }

            // Measures with WPF text layout; the font size string is parsed with the invariant
            // culture, so it needs a dot separator such as "10.5", and text double.Parse cannot
            // read throws.
            FormattedText objFormattedText = new FormattedText(input, CultureInfo.CurrentCulture, FlowDirection.LeftToRight
                                                         , new Typeface(ObjectFontFamily)
                                                         , double.Parse(ObjectFontSize, CultureInfo.InvariantCulture), Brushes.Black);
            // Example: text measuring 25 with a minimum of 60 returns 60.
            return Math.Max(objFormattedText.Width, minimumValue);
        }
    }
}
