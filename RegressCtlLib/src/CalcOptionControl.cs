using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
using TDMCtlLib;
using System.IO;

namespace RegressCtlLib
{
	/// <summary>
	/// Holds the CalcOption passed to loadData by reference in rgCalcOpt, so edits made by the
	/// handlers land directly in the caller's object.
	/// </summary>
	public class CalcOptionControl : System.Windows.Forms.UserControl
	{
        #region TDMUtils

        /// <summary>
        /// Shared RGUtil instance taken in the constructor; it supplies the regression classes, the
        /// model data per class and the equation image paths.
        /// </summary>
        private RGUtil rgUtilObj;

        #endregion

        #region Private Members

        /// <summary>
        /// These lists are filled as out parameters of getModelData in setCalcModelInfo and in the
        /// model-type handler, and each call replaces all of them together.
        /// </summary>
        private System.Collections.ArrayList modelType;
        private System.Collections.ArrayList uom;
        private System.Collections.ArrayList unit;

        /// <summary>
        /// vapFug and poyntingList decide in enableLogFugPoynFields whether their combo boxes are
        /// enabled; a null or empty list disables the box.
        /// </summary>
        private System.Collections.ArrayList vapFug;
		private System.Collections.ArrayList poyntingList;
		private System.Collections.ArrayList objectiveFunc;

        /// <summary>
        /// Equation choices for the current model type; the model-type handler sets it to null for
        /// LACT unless the model type is NRTL and for EOS unless it is TBC, which leaves the
        /// equation box empty and disabled.
        /// </summary>
        private string[] subModelType;
        #endregion

        #region Component Designer members

        private System.Windows.Forms.GroupBox groupBox2;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The record being edited; set by loadData and replaced by VerifySideEffects when the user
        /// declines a change. While it is null most handlers leave the model alone and only adjust
        /// controls.
        /// </summary>
        private CalcOption rgCalcOpt								= null;

		private System.Windows.Forms.Label lblMTSlates;
		private System.Windows.Forms.ComboBox cmbMTSlates;
		private System.Windows.Forms.Button btnMTSlates;
		private System.Windows.Forms.Label lblLogBasis;
		private System.Windows.Forms.Label lblSubModelType;
		private System.Windows.Forms.ComboBox cmbModelType;
		private System.Windows.Forms.ComboBox cmbTempUnit;
		private System.Windows.Forms.ComboBox cmbPropUnit;
		private System.Windows.Forms.Label lblProperty;
		private System.Windows.Forms.Label lblTemp;
		private System.Windows.Forms.ComboBox cmbLogBasis;
		private System.Windows.Forms.Label lblModelType;
		private System.Windows.Forms.ComboBox cmbSubModelType;
		private TDMCtlLib.TDMComboBox cmbRegressionClass;
		private System.Windows.Forms.Label lblRegressionClass;
		private System.Windows.Forms.TextBox txtDesc;
		private System.Windows.Forms.Label lblDesc;
        private CheckBox chkBoxObjFuncStyle;
		private Label lblOldObjFunc;
		private ComboBox cmbOldObjFunc;
		
		private ComboBox cmbPoyntingModel;
		private Label lblPoyntingModel;
		private Label lblVapFug;
		private ComboBox cmbVapFugacity;
		
        private CheckBox chkBoxUseKval;
		
        /// <summary>
        /// Set true only when the user answers No in VerifySideEffects, so that the reload that
        /// follows runs through the handlers without prompting again; loadData clears it after each
        /// fill.
        /// </summary>
        bool isAlreadyVerified								= false;
        private GroupBox groupBox7;
        private RadioButton rdFugacity;
        private RadioButton rdKVal;
        private CheckBox chkBoxAggrResid;
		
        private Label lblMaxIters;
		private NumericUpDown nupMaxIters;
		private Label lblTolerance;
		private TextBox txtTolerance;
		
        private Label lblObjFunc;
		private ComboBox cmbObjFunction;
		private Label label9;
		private Label label11;
		
        private ImageViewer picBoxObjFunc;
		
		private GroupBox grpBoxUOM;
		/// <summary>
		/// Path of the equation image last looked up by loadEqnImage; cleared at the start of each
		/// call.
		/// </summary>
		private string fileName								= "";
		/// <summary>
		/// Doubles as the first entry of the method slate list, meaning no slate is attached, and
		/// as a placeholder ModelType stored on a class change, which tells the model-type handler
		/// to skip the side-effect check.
		/// </summary>
		string strMethSlateFromModel						= "Slate based on Model Type selected";
		private Label lblEqnImage;
		private Label lblObjFuncImage;
		
        private ImageViewer picBoxEqn2;

        /// <summary>
        /// Maps a control to the border color CalcOptionControl_Paint draws around it; a color
        /// shows only for direct children of a group box that has that paint handler attached.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, System.Drawing.Color> colorControls = new System.Collections.Generic.Dictionary<object, Color>();
        private Label label1;
        private TabControl tcCalcOptions;
        private TabPage tpCalcOptSetup;
        private TabPage tpSolverSetup;
        private GroupBox gbxSolverSettings;
        private Label lblRegClassRO;
        private TextBox tbxRegClass;
        private Label lblSolver;
        private ComboBox cbxSolver;
        private CheckBox cbxUseCentralDiff;
        private CheckBox cbxCheckDeriv;
        private TextBox tbxPrn1;
        private Label lblPrn1;
        private TextBox tbxPrn2;
        private Label lblPrn2;
        private TextBox tbxPrn3;
        private Label lblPrn3;
        private TextBox tbxFortIO;
        private Label lblFortIO;

        /// <summary>
        /// Write-only setter that stores the given table in hashPreDefCalcOpt.
        /// </summary>
        public Hashtable PREDEFCALCOPTION
        {
            set { hashPreDefCalcOpt = value; }
        }

        // To set Pre-Defined CalcOption as current CalcOption
        private Hashtable hashPreDefCalcOpt = null;

        #region Public Properties

        /// <summary>
        /// Exposes calcOptMode as an int; the setter casts without a range check, so any int is
        /// stored as the enum.
        /// </summary>
        public int CalcOptionMode
        {
            get { return (int)calcOptMode; }
            set { calcOptMode = (e_CalcOptionMode)value; }
        }

        e_CalcOptionMode calcOptMode;
        #endregion

        /// <summary>
        /// True when the numbered objective function list is active instead of the named one.
        /// </summary>
        public bool IsOldObjFuncStlye()
        {
            return chkBoxObjFuncStyle.Checked;
        }

        /// <summary>
        /// Builds the controls, sets the initial border colors while no record is loaded, and fills
        /// the regression class list from RGUtil.
        /// </summary>
        public CalcOptionControl()
        {
                rgUtilObj = RGUtil.getInstance();
                InitializeComponent();
                resetColors();

                ArrayList arrLstRegClass = rgUtilObj.getRegressionClasses();
                // VMIX is taken out of the classes offered here.
                if (arrLstRegClass.Contains("VMIX")) arrLstRegClass.Remove("VMIX");
                populateComboBox(this.cmbRegressionClass, arrLstRegClass.ToArray());
                // The class box starts with no selection, so it is marked red as a required
                // choice.
                cmbRegressionClass.setColor(Color.Red);

                this.cmbLogBasis.Items.Clear();

                // Only these three group boxes draw borders; controls on the solver tab or
                // directly on a tab page get no frame even if they are in colorControls.
                this.groupBox2.Paint += new PaintEventHandler(CalcOptionControl_Paint);
                this.groupBox7.Paint += new PaintEventHandler(CalcOptionControl_Paint);
                this.grpBoxUOM.Paint += new PaintEventHandler(CalcOptionControl_Paint);

                this.chkBoxAggrResid.Visible = false;
        }

        /// <summary>
        /// Draws a 2-pixel frame 2 pixels outside each registered child of the group box. A child
        /// at (118,96) sized 104x24 gets a rectangle at (116,94) sized 108x28. It draws through
        /// CreateGraphics on the sender rather than e.Graphics, after the box's own painting.
        /// </summary>
        private void CalcOptionControl_Paint(object sender, PaintEventArgs e)
        {
            Control thisControl = (Control)sender;
            using (Graphics gr = thisControl.CreateGraphics())
            foreach (Control c in thisControl.Controls)
            {
                if (colorControls.ContainsKey(c))
                {
                    using (Pen pen = new Pen(colorControls[c], 2))
                    gr.DrawRectangle(
                    pen,
                    new Rectangle(
                        c.Bounds.X - 2,
                        c.Bounds.Y - 2,
                        c.Bounds.Width + 4,
                        c.Bounds.Height + 4
                        )
                        );
                }
            }
        }

        /// <summary>
        /// Register color for control
        /// </summary>
        /// <param name="thisControl"></param>
        /// <param name="newColor"></param>
        /// <returns>0 if color edited, 1 if new color added</returns>
        private int setBorderColor(object thisControl, Color newColor)
        {
            // Keeps one entry per control, so the latest call wins. A new color appears only when
            // the owning group box repaints, which is why several handlers call Refresh after
            // changing colors.
            if (colorControls.ContainsKey(thisControl))
            {
                colorControls[thisControl] = newColor;
                return 0;
            }
            else
            {
                colorControls.Add(thisControl, newColor);
                return 1;
            }
        }

		#region Component Designer generated code

        /// <summary>
        /// The record is stored before setDataInGui so that the handlers fired while controls are
        /// filled see it. isLoading is cleared only after the fill; VerifySideEffects prompts only
        /// when it is false, so a record arriving with isLoading set fills without prompts.
        /// resetColors runs last to settle the borders.
        /// </summary>
        public void loadData(CalcOption rgCalcOpt)
        {
                if (rgCalcOpt != null)
                {
                    this.rgCalcOpt = rgCalcOpt;
                    setDataInGui();
                    SetSolverSettings();
                    tcCalcOptions.SelectedTab = tpCalcOptSetup;

                    if (isAlreadyVerified) isAlreadyVerified = false;

                    rgCalcOpt.isLoading = false;
                    resetColors();
                }
                else
                {
                    // With no record the class selection is moved (to index 0, or to the last item
                    // when 0 is already selected) so that the class handler runs and refreshes the
                    // dependent boxes.
                    if (this.cmbRegressionClass.SelectedIndex != 0)
                        this.cmbRegressionClass.SelectedIndex = 0;
                    else
                        this.cmbRegressionClass.SelectedIndex = this.cmbRegressionClass.Items.Count - 1;
                }
        }

		/// <summary>
		/// Copies the record into the controls. Values are read into locals first, because setting
		/// a control fires its handler, and handlers overwrite record fields: the class handler
		/// resets ModelType and Equation, and SetObjFuncList resets the objective function. After
		/// the controls are set the saved values are written back to the record.
		/// </summary>
		private void setDataInGui()
		{
			try
			{
				if (rgCalcOpt != null)
				{
					txtDesc.Text					= rgCalcOpt.Desc;

					string strModelType				= rgCalcOpt.ModelType;

					int	 iEquation					= rgCalcOpt.Equation;

					string strTempUnit				= rgCalcOpt.TempUnit;
					string strPropUnit				= rgCalcOpt.PropUnit;
					
					string strObjFunction			= rgCalcOpt.ObjFunction;
					e_logBasis theLogBasis			= rgCalcOpt.LogBasis;
					CalcOption.e_nrtltype nrtlType	= rgCalcOpt.NrtlType;
					bool loadKVal					= rgCalcOpt.UseKval;
					bool loadAR						= rgCalcOpt.AggrResid;

					this.cmbSubModelType.Items.Clear();

					// NOENTRY marks a record with no class yet; every dependent box is cleared and
					// disabled so only the class can be chosen.
					if (rgCalcOpt.RegClass != "NOENTRY")
					{
						// Setting Text selects the class and fires
						// cmbRegressionClass_SelectedValueChanged; setCalcModelInfo then refills
						// the model types for that class.
						this.cmbRegressionClass.Text					=  rgCalcOpt.RegClass;
						setCalcModelInfo();
						setBorderColor(cmbRegressionClass, Color.Blue);
					}
					else
					{
						this.cmbRegressionClass.SelectedIndex		= -1;
						this.cmbModelType.Items.Clear();
						this.cmbModelType.Enabled						= false;
						
						
						this.cmbSubModelType.Enabled					= false;
						
						
						this.cmbLogBasis.Items.Clear();
						this.cmbLogBasis.Enabled						= false;
						
						this.lblTemp.Enabled							= false;
						this.cmbTempUnit.Items.Clear();
						this.cmbTempUnit.Enabled						= false;
						
						this.lblProperty.Enabled						= false;
						this.cmbPropUnit.Items.Clear();
						this.cmbPropUnit.Enabled						= false;
						
						this.lblModelType.Enabled						= false;
						this.lblSubModelType.Enabled					= false;
						this.lblLogBasis.Enabled						= false;
					}
					
					// Both assignments fire their change handlers, which store the value back, set
					// isModifed and color the borders.
					nupMaxIters.Value								= rgCalcOpt.MaxIters;
					txtTolerance.Text								= rgCalcOpt.Accuracy.ToString();

					RefreshMethodSlateView();

					// UseKval is written back before the radios are set, because each radio change
					// runs chkBoxUseKval_CheckStateChanged, which copies rdKVal.Checked into the
					// record.
					rgCalcOpt.UseKval								= loadKVal;
					rdKVal.Checked									= rgCalcOpt.UseKval;
					rdFugacity.Checked								= !loadKVal;

					// The K-value or fugacity choice is offered only for EOS and LACT.
					if(rgCalcOpt.RegClass.Equals("EOS")||rgCalcOpt.RegClass.Equals("LACT"))
					{
						rdKVal.Enabled   = true;
						rdFugacity.Enabled  = true;
					}
					else
					{
						rdKVal.Enabled   = false;
						rdFugacity.Enabled  = false;
					}
					
					
					// Restores the objective function that SetObjFuncList replaced with its
					// default while the class was set.
					rgCalcOpt.ObjFunction							= strObjFunction;

					// Only the enabled box of the two is filled; chkBoxObjFuncStyle decides which
					// one is enabled.
					if(this.cmbObjFunction.Enabled)
						this.cmbObjFunction.Text					= rgCalcOpt.ObjFunction;
					else
						this.cmbOldObjFunc .Text					= rgCalcOpt.ObjFunction;

					// With no model type the fill stops here: the dependent boxes are cleared and
					// the return skips units, log form and fugacity, though the finally block
					// still loads the images.
					if ((strModelType == null) || (strModelType.Trim().Length == 0))
					{
						this.setBorderColor(this.cmbModelType, Color.Red);

						this.cmbSubModelType.Items.Clear();
						this.cmbSubModelType.Enabled	=	false;
						this.lblSubModelType.Enabled	=	false;
						this.setBorderColor(cmbSubModelType, System.Drawing.SystemColors.Control);
						
						this.cmbLogBasis.Items.Clear();
						this.cmbLogBasis.Enabled		= false;
						this.setBorderColor(this.cmbLogBasis,System.Drawing.SystemColors.Control);
						
						this.lblTemp.Enabled			= false;
						this.cmbTempUnit.Items.Clear();
						this.cmbTempUnit.Enabled		= false;
						this.setBorderColor(this.cmbTempUnit, System.Drawing.SystemColors.Control);
						
						this.lblProperty.Enabled		= false;
						this.cmbPropUnit.Items.Clear();
						this.cmbPropUnit.Enabled		= false;
						this.setBorderColor(this.cmbPropUnit, System.Drawing.SystemColors.Control);
						
						this.lblLogBasis.Enabled		= false;
						return;
					}
					else
					{
						// Writes back the fields that the class and model-type handlers overwrote
						// while the boxes were being filled.
						rgCalcOpt.ModelType				= strModelType;
						rgCalcOpt.Equation				= iEquation;
						rgCalcOpt.NrtlType				= nrtlType;

						if (this.cmbModelType.Enabled)
						{
							this.cmbModelType.Text					= rgCalcOpt.ModelType;
						}

						if (this.cmbSubModelType.Enabled)
						{
							// Each class shows its equation differently: ALPHA and LACT, and EOS
							// with TBC, translate a stored enum to text, while PROPERTY shows the
							// equation number itself.
							if(rgCalcOpt.RegClass.Equals("ALPHA"))
								this.cmbSubModelType.Text   = rgCalcOpt.TranslateEqnToText();
							else if(rgCalcOpt.RegClass.Equals("PROPERTY"))
								this.cmbSubModelType.Text   = rgCalcOpt.Equation.ToString();
							else if(rgCalcOpt.RegClass.Equals("LACT"))
								this.cmbSubModelType.Text	= rgCalcOpt.TranslateNrtlToText();
							else if(rgCalcOpt.RegClass.Equals("EOS") && rgCalcOpt.ModelType.Equals("TBC"))
							{
								this.cmbSubModelType.Text	= rgCalcOpt.TranslateNrtlToText();
							}
						}

						// The log form is stored again before it is translated for display, since
						// the handlers above may have changed it.
						rgCalcOpt.LogBasis				= theLogBasis;
						if (this.cmbLogBasis.Enabled) this.cmbLogBasis.Text		= rgCalcOpt.TranslateLogToText();

						rgCalcOpt.TempUnit				= strTempUnit;
						rgCalcOpt.PropUnit				= strPropUnit;
						rgCalcOpt.ObjFunction			= strObjFunction;

						if(this.cmbVapFugacity.Enabled)
						this.cmbVapFugacity.Text		= rgCalcOpt.VapFug;

						if(this.cmbPoyntingModel.Enabled)
							this.cmbPoyntingModel.Text	= rgCalcOpt.PoyntingF;

						if (this.cmbPropUnit.Enabled)
						{
							this.cmbPropUnit.Text					= rgCalcOpt.PropUnit;
							this.cmbPropUnit.Text					= rgCalcOpt.PropUnit.ToString();
						}

						// The aggregate residual box is hidden by the constructor but still
						// mirrors the record.
						rgCalcOpt.AggrResid			= loadAR;
						this.chkBoxAggrResid.Checked = rgCalcOpt.AggrResid;
					}
				}
				else
				{
					if (this.cmbRegressionClass.SelectedIndex != 0)
						this.cmbRegressionClass.SelectedIndex = 0;
					else
						this.cmbRegressionClass.SelectedIndex = this.cmbRegressionClass.Items.Count - 1;
				}

                // Temperature is set once more at the end, after the model-type handler has
                // refilled the unit list and picked its own default.
                if (cmbTempUnit.Enabled && rgCalcOpt != null && rgCalcOpt.TempUnit != null)
                    cmbTempUnit.Text = rgCalcOpt.TempUnit;
			}
			finally
			{
				// The images load whether the method finishes, leaves early on an empty model type
				// or throws.
				loadEqnImage();
				loadObjFuncImage();
			}
		} 

        /// <summary>
        /// Lists the solver names after sorting the enum values and skipping the lowest and the
        /// highest, so an enum with five values shows the middle three. Every assignment here fires
        /// a handler that writes the solver settings to the database, and each text box fires one
        /// such write.
        /// </summary>
        private void SetSolverSettings()
        {
            cbxSolver.Items.Clear();
            string[] names = Enum.GetNames(typeof(CalcOption.e_SOLVER));
            Array values = Enum.GetValues(typeof(CalcOption.e_SOLVER));
            // Array.Sort on enum values orders them by their underlying numbers, so the skipped
            // ends are the smallest and largest values.
            Array.Sort(values);

            for (int i = 1; i < values.Length - 1; i++)
                cbxSolver.Items.Add(Enum.GetName(typeof(CalcOption.e_SOLVER), values.GetValue(i)));

            tbxRegClass.Text = rgCalcOpt.RegClass;
            // The record stores the solver by name, so it is selected by string.
            cbxSolver.SelectedItem = rgCalcOpt.SolverId;

            cbxUseCentralDiff.Checked = rgCalcOpt.CentralDiff;
            cbxCheckDeriv.Checked = rgCalcOpt.CheckDeriv;

            tbxPrn1.Text = Convert.ToString(rgCalcOpt.Prn1);
            tbxPrn2.Text = Convert.ToString(rgCalcOpt.Prn2);
            tbxPrn3.Text = Convert.ToString(rgCalcOpt.Prn3);
            tbxFortIO.Text = Convert.ToString(rgCalcOpt.FortIO);
        }

		/// <summary>
		/// Refills a box from objArr, whose items must be strings because the loop casts each one.
		/// A null array leaves the box empty and disabled; an empty one leaves it empty but
		/// enabled. The model type and equation boxes start with nothing selected so the user must
		/// choose; any other box takes its first item.
		/// </summary>
		private void populateComboBox(System.Windows.Forms.ComboBox cmbTempBox, 
										object[] objArr)
		{
			cmbTempBox.Items.Clear();
			cmbTempBox.Text					= "";
			cmbTempBox.Enabled				= false;

			if(objArr != null)
			{
				foreach(string theStr in objArr)
				{
					cmbTempBox.Items.Add(theStr);
				}

				if (cmbTempBox.Items.Count > 0)
				{
					if (cmbTempBox.Name.Equals("cmbModelType"))
					{
						// This branch reads rgCalcOpt directly, so filling the model type box
						// needs a loaded record.
						if ((rgCalcOpt.ModelType == null) || (rgCalcOpt.ModelType.Equals(""))
							|| (!rgCalcOpt.RegClass.Equals(this.cmbRegressionClass.Text.ToString()))
							)
							this.cmbModelType.SelectedIndex = -1;
						
						// NOHMIX has no equation, log form or units, so those boxes are disabled
						// and the model type box is marked red.
						if ((rgCalcOpt.ModelType != null) && (rgCalcOpt.ModelType.Equals("NOHMIX")))
						{
							this.cmbSubModelType.Enabled = false;
							this.cmbLogBasis.Enabled = false;
							this.cmbPropUnit.Enabled = false;
							this.cmbTempUnit.Enabled = false;
							setBorderColor(cmbTempBox, Color.Red);
						}
					}
					else if (cmbTempBox.Name.Equals("cmbSubModelType"))
					{
						// Refilling the equations also clears the log form, which depends on the
						// chosen equation.
						this.cmbSubModelType.SelectedIndex	= -1;
						
						this.cmbLogBasis.Items.Clear();
						this.cmbLogBasis.Enabled			= false;
						this.lblLogBasis.Enabled			= false;
					}
					else
						cmbTempBox.Text						= cmbTempBox.Items[0].ToString();
				}

				cmbTempBox.Enabled							= true;
			}
				
			// The model and equation labels follow their boxes' enabled state.
			if (this.cmbModelType.Enabled)
			{
				if (!this.lblModelType.Enabled)
					this.lblModelType.Enabled = true;}
			else
				this.lblModelType.Enabled = false;

			if (this.cmbSubModelType.Enabled)
			{
				if (!this.lblSubModelType.Enabled)
					this.lblSubModelType.Enabled = true;			
			}
			else
				this.lblSubModelType.Enabled = false;

			
		}


        /// <summary>
        /// Disposes the container of components before the base class disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
         
        /// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblObjFuncImage = new System.Windows.Forms.Label();
            this.lblEqnImage = new System.Windows.Forms.Label();
            this.lblMTSlates = new System.Windows.Forms.Label();
            this.cmbMTSlates = new System.Windows.Forms.ComboBox();
            this.btnMTSlates = new System.Windows.Forms.Button();
            this.lblLogBasis = new System.Windows.Forms.Label();
            this.lblSubModelType = new System.Windows.Forms.Label();
            this.cmbModelType = new System.Windows.Forms.ComboBox();
            this.grpBoxUOM = new System.Windows.Forms.GroupBox();
            this.cmbTempUnit = new System.Windows.Forms.ComboBox();
            this.cmbPropUnit = new System.Windows.Forms.ComboBox();
            this.lblProperty = new System.Windows.Forms.Label();
            this.lblTemp = new System.Windows.Forms.Label();
            this.cmbLogBasis = new System.Windows.Forms.ComboBox();
            this.lblModelType = new System.Windows.Forms.Label();
            this.cmbSubModelType = new System.Windows.Forms.ComboBox();
            this.cmbRegressionClass = new TDMCtlLib.TDMComboBox();
            this.lblRegressionClass = new System.Windows.Forms.Label();
            this.txtDesc = new System.Windows.Forms.TextBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.rdFugacity = new System.Windows.Forms.RadioButton();
            this.rdKVal = new System.Windows.Forms.RadioButton();
            this.chkBoxAggrResid = new System.Windows.Forms.CheckBox();
            this.lblMaxIters = new System.Windows.Forms.Label();
            this.nupMaxIters = new System.Windows.Forms.NumericUpDown();
            this.lblTolerance = new System.Windows.Forms.Label();
            this.txtTolerance = new System.Windows.Forms.TextBox();
            this.lblObjFunc = new System.Windows.Forms.Label();
            this.cmbObjFunction = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.picBoxEqn2 = new TDMCtlLib.ImageViewer();
            this.picBoxObjFunc = new TDMCtlLib.ImageViewer();
            this.lblVapFug = new System.Windows.Forms.Label();
            this.cmbVapFugacity = new System.Windows.Forms.ComboBox();
            this.cmbPoyntingModel = new System.Windows.Forms.ComboBox();
            this.lblPoyntingModel = new System.Windows.Forms.Label();
            this.chkBoxUseKval = new System.Windows.Forms.CheckBox();
            this.chkBoxObjFuncStyle = new System.Windows.Forms.CheckBox();
            this.lblOldObjFunc = new System.Windows.Forms.Label();
            this.cmbOldObjFunc = new System.Windows.Forms.ComboBox();
            this.tcCalcOptions = new System.Windows.Forms.TabControl();
            this.tpCalcOptSetup = new System.Windows.Forms.TabPage();
            this.tpSolverSetup = new System.Windows.Forms.TabPage();
            this.gbxSolverSettings = new System.Windows.Forms.GroupBox();
            this.tbxFortIO = new System.Windows.Forms.TextBox();
            this.lblFortIO = new System.Windows.Forms.Label();
            this.tbxPrn3 = new System.Windows.Forms.TextBox();
            this.lblPrn3 = new System.Windows.Forms.Label();
            this.tbxPrn2 = new System.Windows.Forms.TextBox();
            this.lblPrn2 = new System.Windows.Forms.Label();
            this.tbxPrn1 = new System.Windows.Forms.TextBox();
            this.lblPrn1 = new System.Windows.Forms.Label();
            this.cbxCheckDeriv = new System.Windows.Forms.CheckBox();
            this.cbxUseCentralDiff = new System.Windows.Forms.CheckBox();
            this.cbxSolver = new System.Windows.Forms.ComboBox();
            this.lblSolver = new System.Windows.Forms.Label();
            this.tbxRegClass = new System.Windows.Forms.TextBox();
            this.lblRegClassRO = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.grpBoxUOM.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupMaxIters)).BeginInit();
            this.tcCalcOptions.SuspendLayout();
            this.tpCalcOptSetup.SuspendLayout();
            this.tpSolverSetup.SuspendLayout();
            this.gbxSolverSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblObjFuncImage);
            this.groupBox2.Controls.Add(this.lblEqnImage);
            this.groupBox2.Controls.Add(this.lblMTSlates);
            this.groupBox2.Controls.Add(this.cmbMTSlates);
            this.groupBox2.Controls.Add(this.btnMTSlates);
            this.groupBox2.Controls.Add(this.lblLogBasis);
            this.groupBox2.Controls.Add(this.lblSubModelType);
            this.groupBox2.Controls.Add(this.cmbModelType);
            this.groupBox2.Controls.Add(this.grpBoxUOM);
            this.groupBox2.Controls.Add(this.cmbLogBasis);
            this.groupBox2.Controls.Add(this.lblModelType);
            this.groupBox2.Controls.Add(this.cmbSubModelType);
            this.groupBox2.Controls.Add(this.cmbRegressionClass);
            this.groupBox2.Controls.Add(this.lblRegressionClass);
            this.groupBox2.Controls.Add(this.txtDesc);
            this.groupBox2.Controls.Add(this.lblDesc);
            this.groupBox2.Controls.Add(this.groupBox7);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.picBoxEqn2);
            this.groupBox2.Controls.Add(this.picBoxObjFunc);
            this.groupBox2.Controls.Add(this.lblVapFug);
            this.groupBox2.Controls.Add(this.cmbVapFugacity);
            this.groupBox2.Controls.Add(this.cmbPoyntingModel);
            this.groupBox2.Controls.Add(this.lblPoyntingModel);
            this.groupBox2.Controls.Add(this.chkBoxUseKval);
            this.groupBox2.Controls.Add(this.chkBoxObjFuncStyle);
            this.groupBox2.Controls.Add(this.lblOldObjFunc);
            this.groupBox2.Controls.Add(this.cmbOldObjFunc);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(560, 506);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            // 
            // lblObjFuncImage
            // 
            this.lblObjFuncImage.Location = new System.Drawing.Point(16, 408);
            this.lblObjFuncImage.Name = "lblObjFuncImage";
            this.lblObjFuncImage.Size = new System.Drawing.Size(168, 16);
            this.lblObjFuncImage.TabIndex = 98;
            this.lblObjFuncImage.Text = "Objective Function Equation";
            this.lblObjFuncImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEqnImage
            // 
            this.lblEqnImage.Location = new System.Drawing.Point(16, 272);
            this.lblEqnImage.Name = "lblEqnImage";
            this.lblEqnImage.Size = new System.Drawing.Size(128, 16);
            this.lblEqnImage.TabIndex = 97;
            this.lblEqnImage.Text = "Regression Equation";
            this.lblEqnImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMTSlates
            // 
            this.lblMTSlates.Location = new System.Drawing.Point(249, 62);
            this.lblMTSlates.Name = "lblMTSlates";
            this.lblMTSlates.Size = new System.Drawing.Size(98, 16);
            this.lblMTSlates.TabIndex = 96;
            this.lblMTSlates.Text = "Method Slate";
            this.lblMTSlates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbMTSlates
            // 
            this.cmbMTSlates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMTSlates.Location = new System.Drawing.Point(249, 81);
            this.cmbMTSlates.Name = "cmbMTSlates";
            this.cmbMTSlates.Size = new System.Drawing.Size(257, 24);
            this.cmbMTSlates.TabIndex = 95;
            this.cmbMTSlates.SelectedIndexChanged += new System.EventHandler(this.cmbMTSlates_SelectedIndexChanged);
            // 
            // btnMTSlates
            // 
            this.btnMTSlates.Location = new System.Drawing.Point(512, 78);
            this.btnMTSlates.Name = "btnMTSlates";
            this.btnMTSlates.Size = new System.Drawing.Size(28, 29);
            this.btnMTSlates.TabIndex = 94;
            this.btnMTSlates.Text = "...";
            this.btnMTSlates.Click += new System.EventHandler(this.btnMTSlates_Click);
            // 
            // lblLogBasis
            // 
            this.lblLogBasis.Location = new System.Drawing.Point(16, 160);
            this.lblLogBasis.Name = "lblLogBasis";
            this.lblLogBasis.Size = new System.Drawing.Size(56, 16);
            this.lblLogBasis.TabIndex = 92;
            this.lblLogBasis.Text = "Log Form";
            this.lblLogBasis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSubModelType
            // 
            this.lblSubModelType.Location = new System.Drawing.Point(16, 128);
            this.lblSubModelType.Name = "lblSubModelType";
            this.lblSubModelType.Size = new System.Drawing.Size(56, 16);
            this.lblSubModelType.TabIndex = 88;
            this.lblSubModelType.Text = "Equation";
            this.lblSubModelType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbModelType
            // 
            this.cmbModelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModelType.Location = new System.Drawing.Point(118, 96);
            this.cmbModelType.Name = "cmbModelType";
            this.cmbModelType.Size = new System.Drawing.Size(104, 24);
            this.cmbModelType.TabIndex = 87;
            this.cmbModelType.SelectedValueChanged += new System.EventHandler(this.cmbModelType_SelectedValueChanged);
            // 
            // grpBoxUOM
            // 
            this.grpBoxUOM.Controls.Add(this.cmbTempUnit);
            this.grpBoxUOM.Controls.Add(this.cmbPropUnit);
            this.grpBoxUOM.Controls.Add(this.lblProperty);
            this.grpBoxUOM.Controls.Add(this.lblTemp);
            this.grpBoxUOM.Location = new System.Drawing.Point(16, 192);
            this.grpBoxUOM.Name = "grpBoxUOM";
            this.grpBoxUOM.Size = new System.Drawing.Size(216, 76);
            this.grpBoxUOM.TabIndex = 86;
            this.grpBoxUOM.TabStop = false;
            this.grpBoxUOM.Text = "UOM";
            // 
            // cmbTempUnit
            // 
            this.cmbTempUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTempUnit.ItemHeight = 16;
            this.cmbTempUnit.Location = new System.Drawing.Point(102, 48);
            this.cmbTempUnit.Name = "cmbTempUnit";
            this.cmbTempUnit.Size = new System.Drawing.Size(104, 24);
            this.cmbTempUnit.TabIndex = 67;
            this.cmbTempUnit.SelectedValueChanged += new System.EventHandler(this.cmbTempUnit_SelectedValueChanged);
            // 
            // cmbPropUnit
            // 
            this.cmbPropUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPropUnit.ItemHeight = 16;
            this.cmbPropUnit.Location = new System.Drawing.Point(102, 16);
            this.cmbPropUnit.Name = "cmbPropUnit";
            this.cmbPropUnit.Size = new System.Drawing.Size(104, 24);
            this.cmbPropUnit.TabIndex = 66;
            this.cmbPropUnit.SelectedValueChanged += new System.EventHandler(this.cmbPropUnit_SelectedValueChanged);
            // 
            // lblProperty
            // 
            this.lblProperty.Location = new System.Drawing.Point(8, 20);
            this.lblProperty.Name = "lblProperty";
            this.lblProperty.Size = new System.Drawing.Size(48, 16);
            this.lblProperty.TabIndex = 62;
            this.lblProperty.Text = "Property";
            this.lblProperty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTemp
            // 
            this.lblTemp.Location = new System.Drawing.Point(5, 52);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(75, 16);
            this.lblTemp.TabIndex = 63;
            this.lblTemp.Text = "Temperature";
            this.lblTemp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbLogBasis
            // 
            this.cmbLogBasis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLogBasis.Location = new System.Drawing.Point(118, 160);
            this.cmbLogBasis.Name = "cmbLogBasis";
            this.cmbLogBasis.Size = new System.Drawing.Size(104, 24);
            this.cmbLogBasis.TabIndex = 85;
            this.cmbLogBasis.SelectedIndexChanged += new System.EventHandler(this.cmbLogBasis_SelectedIndexChanged);
            // 
            // lblModelType
            // 
            this.lblModelType.Location = new System.Drawing.Point(16, 96);
            this.lblModelType.Name = "lblModelType";
            this.lblModelType.Size = new System.Drawing.Size(64, 16);
            this.lblModelType.TabIndex = 81;
            this.lblModelType.Text = "Model Type";
            this.lblModelType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSubModelType
            // 
            this.cmbSubModelType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSubModelType.Location = new System.Drawing.Point(118, 128);
            this.cmbSubModelType.Name = "cmbSubModelType";
            this.cmbSubModelType.Size = new System.Drawing.Size(104, 24);
            this.cmbSubModelType.TabIndex = 82;
            this.cmbSubModelType.SelectedIndexChanged += new System.EventHandler(this.cmbSubModelType_SelectedIndexChanged);
            // 
            // cmbRegressionClass
            // 
            this.cmbRegressionClass.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbRegressionClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRegressionClass.Location = new System.Drawing.Point(118, 64);
            this.cmbRegressionClass.Name = "cmbRegressionClass";
            this.cmbRegressionClass.Size = new System.Drawing.Size(104, 23);
            this.cmbRegressionClass.TabIndex = 84;
            this.cmbRegressionClass.SelectedValueChanged += new System.EventHandler(this.cmbRegressionClass_SelectedValueChanged);
            this.cmbRegressionClass.Invalidated += new System.Windows.Forms.InvalidateEventHandler(this.cmbRegressionClass_Invalidated);
            // 
            // lblRegressionClass
            // 
            this.lblRegressionClass.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRegressionClass.Location = new System.Drawing.Point(16, 64);
            this.lblRegressionClass.Name = "lblRegressionClass";
            this.lblRegressionClass.Size = new System.Drawing.Size(96, 16);
            this.lblRegressionClass.TabIndex = 83;
            this.lblRegressionClass.Text = "Regression Class";
            this.lblRegressionClass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDesc
            // 
            this.txtDesc.Location = new System.Drawing.Point(120, 29);
            this.txtDesc.MaxLength = 327;
            this.txtDesc.Multiline = true;
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDesc.Size = new System.Drawing.Size(408, 24);
            this.txtDesc.TabIndex = 80;
            this.txtDesc.TextChanged += new System.EventHandler(this.txtDesc_TextChanged);
            // 
            // lblDesc
            // 
            this.lblDesc.Location = new System.Drawing.Point(16, 33);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(64, 16);
            this.lblDesc.TabIndex = 79;
            this.lblDesc.Text = "Description";
            this.lblDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label1);
            this.groupBox7.Controls.Add(this.rdFugacity);
            this.groupBox7.Controls.Add(this.rdKVal);
            this.groupBox7.Controls.Add(this.chkBoxAggrResid);
            this.groupBox7.Controls.Add(this.lblMaxIters);
            this.groupBox7.Controls.Add(this.nupMaxIters);
            this.groupBox7.Controls.Add(this.lblTolerance);
            this.groupBox7.Controls.Add(this.txtTolerance);
            this.groupBox7.Controls.Add(this.lblObjFunc);
            this.groupBox7.Controls.Add(this.cmbObjFunction);
            this.groupBox7.Location = new System.Drawing.Point(248, 108);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(288, 160);
            this.groupBox7.TabIndex = 70;
            this.groupBox7.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 95);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(130, 17);
            this.label1.TabIndex = 74;
            this.label1.Text = "(Significant figures)";
            // 
            // rdFugacity
            // 
            this.rdFugacity.Location = new System.Drawing.Point(18, 124);
            this.rdFugacity.Name = "rdFugacity";
            this.rdFugacity.Size = new System.Drawing.Size(96, 33);
            this.rdFugacity.TabIndex = 73;
            this.rdFugacity.Text = "Use Fugacity (Flash)";
            this.rdFugacity.CheckedChanged += new System.EventHandler(this.rdFugacity_CheckedChanged);
            // 
            // rdKVal
            // 
            this.rdKVal.Checked = true;
            this.rdKVal.Location = new System.Drawing.Point(152, 124);
            this.rdKVal.Name = "rdKVal";
            this.rdKVal.Size = new System.Drawing.Size(96, 30);
            this.rdKVal.TabIndex = 72;
            this.rdKVal.TabStop = true;
            this.rdKVal.Text = "Use K-Value (Y/X Ratio)";
            this.rdKVal.CheckedChanged += new System.EventHandler(this.chkBoxUseKval_CheckStateChanged);
            // 
            // chkBoxAggrResid
            // 
            this.chkBoxAggrResid.Location = new System.Drawing.Point(18, 103);
            this.chkBoxAggrResid.Name = "chkBoxAggrResid";
            this.chkBoxAggrResid.Size = new System.Drawing.Size(256, 28);
            this.chkBoxAggrResid.TabIndex = 67;
            this.chkBoxAggrResid.Text = "Aggregate Residuals within each observation";
            this.chkBoxAggrResid.CheckStateChanged += new System.EventHandler(this.chkBoxAggrResid_CheckStateChanged);
            // 
            // lblMaxIters
            // 
            this.lblMaxIters.Location = new System.Drawing.Point(18, 52);
            this.lblMaxIters.Name = "lblMaxIters";
            this.lblMaxIters.Size = new System.Drawing.Size(80, 16);
            this.lblMaxIters.TabIndex = 62;
            this.lblMaxIters.Text = "Max Iterations";
            // 
            // nupMaxIters
            // 
            this.nupMaxIters.Location = new System.Drawing.Point(153, 50);
            this.nupMaxIters.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.nupMaxIters.Name = "nupMaxIters";
            this.nupMaxIters.Size = new System.Drawing.Size(121, 22);
            this.nupMaxIters.TabIndex = 63;
            this.nupMaxIters.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nupMaxIters.ValueChanged += new System.EventHandler(this.nupMaxIters_ValueChanged);
            // 
            // lblTolerance
            // 
            this.lblTolerance.Location = new System.Drawing.Point(18, 82);
            this.lblTolerance.Name = "lblTolerance";
            this.lblTolerance.Size = new System.Drawing.Size(56, 13);
            this.lblTolerance.TabIndex = 64;
            this.lblTolerance.Text = "Accuracy";
            // 
            // txtTolerance
            // 
            this.txtTolerance.Location = new System.Drawing.Point(153, 80);
            this.txtTolerance.Name = "txtTolerance";
            this.txtTolerance.Size = new System.Drawing.Size(121, 22);
            this.txtTolerance.TabIndex = 65;
            this.txtTolerance.TextChanged += new System.EventHandler(this.txtTolerance_TextChanged);
            this.txtTolerance.Enter += new System.EventHandler(this.txtTolerance_TextChanged);
            // 
            // lblObjFunc
            // 
            this.lblObjFunc.Location = new System.Drawing.Point(18, 22);
            this.lblObjFunc.Name = "lblObjFunc";
            this.lblObjFunc.Size = new System.Drawing.Size(128, 16);
            this.lblObjFunc.TabIndex = 70;
            this.lblObjFunc.Text = "Objective Function Type";
            this.lblObjFunc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbObjFunction
            // 
            this.cmbObjFunction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbObjFunction.ItemHeight = 16;
            this.cmbObjFunction.Location = new System.Drawing.Point(153, 20);
            this.cmbObjFunction.Name = "cmbObjFunction";
            this.cmbObjFunction.Size = new System.Drawing.Size(121, 24);
            this.cmbObjFunction.TabIndex = 71;
            this.cmbObjFunction.SelectedIndexChanged += new System.EventHandler(this.cmbObjFunction_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(-152, 176);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(135, 23);
            this.label9.TabIndex = 38;
            this.label9.Text = "Desscription";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(-152, 216);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(135, 16);
            this.label11.TabIndex = 34;
            this.label11.Text = "Regression Class";
            // 
            // picBoxEqn2
            // 
            this.picBoxEqn2.AutoScroll = true;
            this.picBoxEqn2.BackColor = System.Drawing.SystemColors.Window;
            this.picBoxEqn2.Image = null;
            this.picBoxEqn2.ImageSizeMode = TDMCtlLib.SizeMode.Zoom;
            this.picBoxEqn2.Location = new System.Drawing.Point(16, 296);
            this.picBoxEqn2.Name = "picBoxEqn2";
            this.picBoxEqn2.Size = new System.Drawing.Size(536, 104);
            this.picBoxEqn2.TabIndex = 94;
            // 
            // picBoxObjFunc
            // 
            this.picBoxObjFunc.BackColor = System.Drawing.SystemColors.Control;
            this.picBoxObjFunc.Image = null;
            this.picBoxObjFunc.ImageSizeMode = TDMCtlLib.SizeMode.Normal;
            this.picBoxObjFunc.Location = new System.Drawing.Point(16, 432);
            this.picBoxObjFunc.Name = "picBoxObjFunc";
            this.picBoxObjFunc.Size = new System.Drawing.Size(296, 64);
            this.picBoxObjFunc.TabIndex = 95;
            // 
            // lblVapFug
            // 
            this.lblVapFug.Location = new System.Drawing.Point(312, 368);
            this.lblVapFug.Name = "lblVapFug";
            this.lblVapFug.Size = new System.Drawing.Size(96, 16);
            this.lblVapFug.TabIndex = 93;
            this.lblVapFug.Text = "Vapor Fugacity";
            this.lblVapFug.Visible = false;
            // 
            // cmbVapFugacity
            // 
            this.cmbVapFugacity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVapFugacity.Location = new System.Drawing.Point(424, 360);
            this.cmbVapFugacity.Name = "cmbVapFugacity";
            this.cmbVapFugacity.Size = new System.Drawing.Size(121, 24);
            this.cmbVapFugacity.TabIndex = 89;
            this.cmbVapFugacity.Visible = false;
            // 
            // cmbPoyntingModel
            // 
            this.cmbPoyntingModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPoyntingModel.Location = new System.Drawing.Point(424, 360);
            this.cmbPoyntingModel.Name = "cmbPoyntingModel";
            this.cmbPoyntingModel.Size = new System.Drawing.Size(121, 24);
            this.cmbPoyntingModel.TabIndex = 91;
            this.cmbPoyntingModel.Visible = false;
            // 
            // lblPoyntingModel
            // 
            this.lblPoyntingModel.Location = new System.Drawing.Point(312, 368);
            this.lblPoyntingModel.Name = "lblPoyntingModel";
            this.lblPoyntingModel.Size = new System.Drawing.Size(104, 18);
            this.lblPoyntingModel.TabIndex = 90;
            this.lblPoyntingModel.Text = "Poynting Correction";
            this.lblPoyntingModel.Visible = false;
            // 
            // chkBoxUseKval
            // 
            this.chkBoxUseKval.Location = new System.Drawing.Point(320, 424);
            this.chkBoxUseKval.Name = "chkBoxUseKval";
            this.chkBoxUseKval.Size = new System.Drawing.Size(136, 16);
            this.chkBoxUseKval.TabIndex = 66;
            this.chkBoxUseKval.Text = "Use Kval if applicable";
            this.chkBoxUseKval.Visible = false;
            // 
            // chkBoxObjFuncStyle
            // 
            this.chkBoxObjFuncStyle.Location = new System.Drawing.Point(320, 448);
            this.chkBoxObjFuncStyle.Name = "chkBoxObjFuncStyle";
            this.chkBoxObjFuncStyle.Size = new System.Drawing.Size(176, 15);
            this.chkBoxObjFuncStyle.TabIndex = 74;
            this.chkBoxObjFuncStyle.Text = "Use Old Style Objective Func";
            this.chkBoxObjFuncStyle.Visible = false;
            this.chkBoxObjFuncStyle.CheckStateChanged += new System.EventHandler(this.chkBoxObjFuncStyle_CheckStateChanged);
            // 
            // lblOldObjFunc
            // 
            this.lblOldObjFunc.Location = new System.Drawing.Point(312, 472);
            this.lblOldObjFunc.Name = "lblOldObjFunc";
            this.lblOldObjFunc.Size = new System.Drawing.Size(112, 16);
            this.lblOldObjFunc.TabIndex = 72;
            this.lblOldObjFunc.Text = "Old Obj Function No.";
            this.lblOldObjFunc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOldObjFunc.Visible = false;
            // 
            // cmbOldObjFunc
            // 
            this.cmbOldObjFunc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOldObjFunc.Enabled = false;
            this.cmbOldObjFunc.ItemHeight = 16;
            this.cmbOldObjFunc.Location = new System.Drawing.Point(424, 472);
            this.cmbOldObjFunc.Name = "cmbOldObjFunc";
            this.cmbOldObjFunc.Size = new System.Drawing.Size(121, 24);
            this.cmbOldObjFunc.TabIndex = 73;
            this.cmbOldObjFunc.Visible = false;
            // 
            // tcCalcOptions
            // 
            this.tcCalcOptions.Controls.Add(this.tpCalcOptSetup);
            this.tcCalcOptions.Controls.Add(this.tpSolverSetup);
            this.tcCalcOptions.Location = new System.Drawing.Point(3, 3);
            this.tcCalcOptions.Name = "tcCalcOptions";
            this.tcCalcOptions.SelectedIndex = 0;
            this.tcCalcOptions.Size = new System.Drawing.Size(573, 538);
            this.tcCalcOptions.TabIndex = 6;
            // 
            // tpCalcOptSetup
            // 
            this.tpCalcOptSetup.BackColor = System.Drawing.SystemColors.Control;
            this.tpCalcOptSetup.Controls.Add(this.groupBox2);
            this.tpCalcOptSetup.Location = new System.Drawing.Point(4, 25);
            this.tpCalcOptSetup.Name = "tpCalcOptSetup";
            this.tpCalcOptSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tpCalcOptSetup.Size = new System.Drawing.Size(565, 509);
            this.tpCalcOptSetup.TabIndex = 0;
            this.tpCalcOptSetup.Text = "Calc Options Setup";
            // 
            // tpSolverSetup
            // 
            this.tpSolverSetup.BackColor = System.Drawing.SystemColors.Control;
            this.tpSolverSetup.Controls.Add(this.gbxSolverSettings);
            this.tpSolverSetup.Location = new System.Drawing.Point(4, 25);
            this.tpSolverSetup.Name = "tpSolverSetup";
            this.tpSolverSetup.Padding = new System.Windows.Forms.Padding(3);
            this.tpSolverSetup.Size = new System.Drawing.Size(565, 509);
            this.tpSolverSetup.TabIndex = 1;
            this.tpSolverSetup.Text = "Solver Setup";
            // 
            // gbxSolverSettings
            // 
            this.gbxSolverSettings.Controls.Add(this.tbxFortIO);
            this.gbxSolverSettings.Controls.Add(this.lblFortIO);
            this.gbxSolverSettings.Controls.Add(this.tbxPrn3);
            this.gbxSolverSettings.Controls.Add(this.lblPrn3);
            this.gbxSolverSettings.Controls.Add(this.tbxPrn2);
            this.gbxSolverSettings.Controls.Add(this.lblPrn2);
            this.gbxSolverSettings.Controls.Add(this.tbxPrn1);
            this.gbxSolverSettings.Controls.Add(this.lblPrn1);
            this.gbxSolverSettings.Controls.Add(this.cbxCheckDeriv);
            this.gbxSolverSettings.Controls.Add(this.cbxUseCentralDiff);
            this.gbxSolverSettings.Controls.Add(this.cbxSolver);
            this.gbxSolverSettings.Controls.Add(this.lblSolver);
            this.gbxSolverSettings.Controls.Add(this.tbxRegClass);
            this.gbxSolverSettings.Controls.Add(this.lblRegClassRO);
            this.gbxSolverSettings.Location = new System.Drawing.Point(6, 6);
            this.gbxSolverSettings.Name = "gbxSolverSettings";
            this.gbxSolverSettings.Size = new System.Drawing.Size(259, 302);
            this.gbxSolverSettings.TabIndex = 0;
            this.gbxSolverSettings.TabStop = false;
            // 
            // tbxFortIO
            // 
            this.tbxFortIO.BackColor = System.Drawing.SystemColors.Window;
            this.tbxFortIO.Location = new System.Drawing.Point(114, 264);
            this.tbxFortIO.Name = "tbxFortIO";
            this.tbxFortIO.Size = new System.Drawing.Size(100, 22);
            this.tbxFortIO.TabIndex = 98;
            this.tbxFortIO.TextChanged += new System.EventHandler(this.tbxPrn1_TextChanged);
            // 
            // lblFortIO
            // 
            this.lblFortIO.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFortIO.Location = new System.Drawing.Point(6, 264);
            this.lblFortIO.Name = "lblFortIO";
            this.lblFortIO.Size = new System.Drawing.Size(105, 16);
            this.lblFortIO.TabIndex = 97;
            this.lblFortIO.Text = "Fortran Output Unit";
            this.lblFortIO.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxPrn3
            // 
            this.tbxPrn3.BackColor = System.Drawing.SystemColors.Window;
            this.tbxPrn3.Location = new System.Drawing.Point(114, 227);
            this.tbxPrn3.Name = "tbxPrn3";
            this.tbxPrn3.Size = new System.Drawing.Size(100, 22);
            this.tbxPrn3.TabIndex = 96;
            this.tbxPrn3.Visible = false;
            this.tbxPrn3.TextChanged += new System.EventHandler(this.tbxPrn1_TextChanged);
            // 
            // lblPrn3
            // 
            this.lblPrn3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrn3.Location = new System.Drawing.Point(6, 227);
            this.lblPrn3.Name = "lblPrn3";
            this.lblPrn3.Size = new System.Drawing.Size(105, 16);
            this.lblPrn3.TabIndex = 95;
            this.lblPrn3.Text = "Advanced Flags";
            this.lblPrn3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrn3.Visible = false;
            // 
            // tbxPrn2
            // 
            this.tbxPrn2.BackColor = System.Drawing.SystemColors.Window;
            this.tbxPrn2.Location = new System.Drawing.Point(114, 191);
            this.tbxPrn2.Name = "tbxPrn2";
            this.tbxPrn2.Size = new System.Drawing.Size(100, 22);
            this.tbxPrn2.TabIndex = 94;
            this.tbxPrn2.TextChanged += new System.EventHandler(this.tbxPrn1_TextChanged);
            // 
            // lblPrn2
            // 
            this.lblPrn2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrn2.Location = new System.Drawing.Point(6, 191);
            this.lblPrn2.Name = "lblPrn2";
            this.lblPrn2.Size = new System.Drawing.Size(105, 16);
            this.lblPrn2.TabIndex = 93;
            this.lblPrn2.Text = "ODR Print Code";
            this.lblPrn2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxPrn1
            // 
            this.tbxPrn1.BackColor = System.Drawing.SystemColors.Window;
            this.tbxPrn1.Location = new System.Drawing.Point(114, 157);
            this.tbxPrn1.Name = "tbxPrn1";
            this.tbxPrn1.Size = new System.Drawing.Size(100, 22);
            this.tbxPrn1.TabIndex = 92;
            this.tbxPrn1.TextChanged += new System.EventHandler(this.tbxPrn1_TextChanged);
            // 
            // lblPrn1
            // 
            this.lblPrn1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPrn1.Location = new System.Drawing.Point(6, 157);
            this.lblPrn1.Name = "lblPrn1";
            this.lblPrn1.Size = new System.Drawing.Size(105, 16);
            this.lblPrn1.TabIndex = 91;
            this.lblPrn1.Text = "NONLN Print Code";
            this.lblPrn1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbxCheckDeriv
            // 
            this.cbxCheckDeriv.AutoSize = true;
            this.cbxCheckDeriv.Location = new System.Drawing.Point(6, 125);
            this.cbxCheckDeriv.Name = "cbxCheckDeriv";
            this.cbxCheckDeriv.Size = new System.Drawing.Size(136, 21);
            this.cbxCheckDeriv.TabIndex = 90;
            this.cbxCheckDeriv.Text = "Check Derivative";
            this.cbxCheckDeriv.UseVisualStyleBackColor = true;
            this.cbxCheckDeriv.CheckedChanged += new System.EventHandler(this.cbxCheckDeriv_CheckedChanged);
            // 
            // cbxUseCentralDiff
            // 
            this.cbxUseCentralDiff.AutoSize = true;
            this.cbxUseCentralDiff.Location = new System.Drawing.Point(6, 89);
            this.cbxUseCentralDiff.Name = "cbxUseCentralDiff";
            this.cbxUseCentralDiff.Size = new System.Drawing.Size(173, 21);
            this.cbxUseCentralDiff.TabIndex = 89;
            this.cbxUseCentralDiff.Text = "Use Central Difference";
            this.cbxUseCentralDiff.UseVisualStyleBackColor = true;
            this.cbxUseCentralDiff.CheckedChanged += new System.EventHandler(this.cbxUseCentralDiff_CheckedChanged);
            // 
            // cbxSolver
            // 
            this.cbxSolver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSolver.FormattingEnabled = true;
            this.cbxSolver.Location = new System.Drawing.Point(114, 54);
            this.cbxSolver.Name = "cbxSolver";
            this.cbxSolver.Size = new System.Drawing.Size(134, 24);
            this.cbxSolver.TabIndex = 88;
            this.cbxSolver.SelectedIndexChanged += new System.EventHandler(this.cbxSolver_SelectedIndexChanged);
            // 
            // lblSolver
            // 
            this.lblSolver.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSolver.Location = new System.Drawing.Point(6, 54);
            this.lblSolver.Name = "lblSolver";
            this.lblSolver.Size = new System.Drawing.Size(96, 16);
            this.lblSolver.TabIndex = 87;
            this.lblSolver.Text = "Solver";
            this.lblSolver.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxRegClass
            // 
            this.tbxRegClass.Location = new System.Drawing.Point(114, 19);
            this.tbxRegClass.Name = "tbxRegClass";
            this.tbxRegClass.ReadOnly = true;
            this.tbxRegClass.Size = new System.Drawing.Size(100, 22);
            this.tbxRegClass.TabIndex = 86;
            // 
            // lblRegClassRO
            // 
            this.lblRegClassRO.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRegClassRO.Location = new System.Drawing.Point(6, 19);
            this.lblRegClassRO.Name = "lblRegClassRO";
            this.lblRegClassRO.Size = new System.Drawing.Size(96, 16);
            this.lblRegClassRO.TabIndex = 85;
            this.lblRegClassRO.Text = "Regression Class";
            this.lblRegClassRO.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CalcOptionControl
            // 
            this.Controls.Add(this.tcCalcOptions);
            this.Name = "CalcOptionControl";
            this.Size = new System.Drawing.Size(576, 544);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.grpBoxUOM.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupMaxIters)).EndInit();
            this.tcCalcOptions.ResumeLayout(false);
            this.tpCalcOptSetup.ResumeLayout(false);
            this.tpSolverSetup.ResumeLayout(false);
            this.gbxSolverSettings.ResumeLayout(false);
            this.gbxSolverSettings.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs whenever the class selection changes, including when setDataInGui or loadData set
		/// it from code. Method slates are offered for every class except PROPERTY and ALPHA.
		/// </summary>
		private void cmbRegressionClass_SelectedValueChanged(object sender, System.EventArgs e)
		{
            btnMTSlates.Enabled = false;
            cmbMTSlates.Enabled = false;

            // Index -1 comes from code clearing the selection; there is nothing to update then.
            if (((ComboBox)sender).SelectedIndex == -1)
                return;

            string strRegClass = this.cmbRegressionClass.Text;
                        
            if (strRegClass.Equals("PROPERTY") || strRegClass.Equals("ALPHA"))
            {
                btnMTSlates.Enabled = false;
                cmbMTSlates.Enabled = false;
            }
            else
            {
                btnMTSlates.Enabled = true;
                cmbMTSlates.Enabled = true;
            }

            if (rgCalcOpt != null)
            {
                setBorderColor(sender, Color.Blue);

                // A different class from the stored one wipes the model setup, so the user is
                // asked first; declining reloads the stored record and ends this handler.
                if (!strRegClass.Equals(rgCalcOpt.RegClass))
                {
                    if (!VerifySideEffects())
                        return;

                    // Model type becomes a required empty choice again, and every box that depends
                    // on it is greyed out and cleared.
                    this.setBorderColor(cmbModelType, Color.Red);
                    this.setBorderColor(cmbSubModelType, System.Drawing.SystemColors.Control);
                    this.setBorderColor(cmbLogBasis, System.Drawing.SystemColors.Control);
                    this.setBorderColor(cmbPropUnit, System.Drawing.SystemColors.Control);
                    this.setBorderColor(cmbTempUnit, System.Drawing.SystemColors.Control);

                    grpBoxUOM.Refresh();
                    RefreshMethodSlateView();
                    setBorderColorMTSlate();

                    cmbSubModelType.Items.Clear();
                    cmbSubModelType.Enabled = false;

                    cmbLogBasis.Items.Clear();
                    cmbLogBasis.Enabled = false;

                    lblTemp.Enabled = false;
                    cmbTempUnit.Items.Clear();
                    cmbTempUnit.Enabled = false;

                    lblProperty.Enabled = false;
                    cmbPropUnit.Items.Clear();
                    cmbPropUnit.Enabled = false;

                    lblModelType.Enabled = false;
                    lblSubModelType.Enabled = false;
                    lblLogBasis.Enabled = false;

                    picBoxEqn2.Image = null;
                    picBoxEqn2.BackColor = System.Drawing.SystemColors.Control;
                    picBoxEqn2.ImageSizeMode = SizeMode.Zoom;

                    picBoxObjFunc.Image = null;
                    picBoxObjFunc.BackColor = System.Drawing.SystemColors.Control;
                }
                else
                {
                    // Same class as stored, which is the path setDataInGui takes: only the
                    // objective function names are refreshed and the other settings stay.
                    SetObjFuncList(strRegClass);
                    return;
                }
            }

            // Reached on a real class change or with no record; refills the model type list for
            // the new class.
            setCalcModelInfo();

            cmbObjFunction.Text = "";
            cmbOldObjFunc.Text = "";
            cmbOldObjFunc.Items.Clear();
            string[] objFunArr = null;

            if (rgCalcOpt != null)
            {
                rgCalcOpt.RegClass = strRegClass;
                // The slate placeholder marks the model type as not chosen yet, so the next
                // model-type selection skips VerifySideEffects; Equation and NrtlType go back to
                // their defaults.
                rgCalcOpt.ModelType = strMethSlateFromModel;
                rgCalcOpt.Equation = 0;
                rgCalcOpt.NrtlType = default(CalcOption.e_nrtltype);
                //otherwise the user will have to agree to "side effects" when changing things on this view prior to leaving
                rgCalcOpt.isModifed = true;
            }

            // Each class has its own old-style objective function numbers, e.g. PROPERTY offers 1
            // and 2, ALPHA only 3, LACT seven numbers from 3 to 11.
            if (strRegClass.Equals("PROPERTY"))
            {
                objFunArr = new string[2];
                objFunArr[0] = "1";
                objFunArr[1] = "2";
                cmbOldObjFunc.Text = objFunArr[1].ToString();

                if (cmbLogBasis.Enabled)
                {
                    if (rgCalcOpt != null)
                        cmbLogBasis.Text = rgCalcOpt.TranslateLogToText();
                }
            }
            else if (strRegClass.Equals("ALPHA"))
            {
                objFunArr = new string[1];
                objFunArr[0] = "3";
                cmbOldObjFunc.Text = objFunArr[0].ToString();
            }
            else if (strRegClass.Equals("LACT"))
            {
                objFunArr = new string[7];
                objFunArr[0] = "3";
                objFunArr[1] = "4";
                objFunArr[2] = "5";
                objFunArr[3] = "6";
                objFunArr[4] = "7";
                objFunArr[5] = "8";
                objFunArr[6] = "11";
                cmbOldObjFunc.Text = objFunArr[0].ToString();
            }
            else if (strRegClass.Equals("EOS"))
            {
                objFunArr = new string[5];
                objFunArr[0] = "3";
                objFunArr[1] = "4";
                objFunArr[2] = "5";
                objFunArr[3] = "6";
                objFunArr[4] = "8";
                cmbOldObjFunc.Text = objFunArr[0].ToString();
            }
            else if (strRegClass.Equals("HMIX"))
            {
                objFunArr = new string[1];
                objFunArr[0] = "9";
                cmbOldObjFunc.Text = objFunArr[0].ToString();
            }
            else if (strRegClass.Equals("VMIX"))
            {
                objFunArr = new string[1];
                objFunArr[0] = "10";
                cmbOldObjFunc.Text = objFunArr[0].ToString();
            }

            // The K-value or fugacity radios are enabled only for LACT and EOS, matching
            // setDataInGui.
            if(strRegClass.Equals("LACT")||strRegClass.Equals("EOS"))
            {
                    rdKVal.Enabled					= true;
					rdFugacity.Enabled				= true;
			}
			else
			{
				rdKVal.Enabled			= false;
					rdFugacity.Enabled				= false;
					}

			SetObjFuncList(strRegClass);

			// A class outside the six listed leaves objFunArr null and the old list empty;
			// otherwise the list is added and its first entry becomes the selection.
			if (objFunArr != null)
			{
				this.cmbOldObjFunc.Items.AddRange(objFunArr);
				this.cmbOldObjFunc.Text = objFunArr[0].ToString();
			}

			// The image is reloaded after the old list changed, since the old-style image depends
			// on its selected number.
			loadObjFuncImage();
		}

		/// <summary>
		/// Fills the named objective function box from CalcOption.GetObjFuncNames: PROPERTY gets
		/// Relative and Absolute Error, ALPHA Relative Error only, every other class all names. The
		/// lookups expect those names to be present; IndexOf returning -1 would make the indexer
		/// throw.
		/// </summary>
		private void SetObjFuncList(string regressClass)
		{
			string[] names = CalcOption.GetObjFuncNames();

			if (names != null)
			{
				cmbObjFunction.Items.Clear();

				// build selected list from names list
				ArrayList names_arr = ArrayList.Adapter(names);
				ArrayList usable = new ArrayList();

				if (regressClass.Equals("PROPERTY"))
				{
					usable.Add( names_arr[names_arr.IndexOf("Relative Error")]);
					usable.Add( names_arr[names_arr.IndexOf("Absolute Error")]);
				}
				else if (regressClass.Equals("ALPHA"))
				{
					usable.Add( names_arr[names_arr.IndexOf("Relative Error")]);
				}
				else
				{
					usable.AddRange(names_arr);
				}

				// fill combo box and set initail selected
				cmbObjFunction.Items.AddRange( (string[])usable.ToArray( typeof(string) ) );
				// Preselecting Relative Error fires cmbObjFunction_SelectedIndexChanged, which
				// stores it in the record; this is why setDataInGui restores the saved value
				// afterwards.
				if (usable.IndexOf("Relative Error") != -1)
					cmbObjFunction.Text = usable[ usable.IndexOf("Relative Error") ].ToString();

			}
		}

		/// <summary>
		/// Index -1 means the model type box was just cleared by code, so the handler stops.
		/// </summary>
		private void cmbModelType_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (((ComboBox)sender).SelectedIndex == -1)
				return;
			string theRegressClass		= this.cmbRegressionClass.Text;
            bool theSubModelTypeRefreshFlag = true;

            // The side-effect prompt is skipped when the stored ModelType is still the placeholder
            // from a class change, or already equals the chosen item, as when setDataInGui
            // re-selects the stored type.
            bool alreadyChanging = false;
            if (theRegressClass != null)
            {
                if (rgCalcOpt != null && rgCalcOpt.ModelType != null && rgCalcOpt.ModelType.Equals(strMethSlateFromModel))
                {
                    alreadyChanging = true; // Linked Model Type Equations so we don't need to check on side effects
                }

                if (rgCalcOpt != null && rgCalcOpt.ModelType != null)
                {
                    if (rgCalcOpt.ModelType.Equals(cmbModelType.SelectedItem))
                    {
                        alreadyChanging = true; // User might be changing a PROP calc options, we don't need to check this model type is active otherwise all existing data will be lost
                    }
                }
                
                if (!alreadyChanging)
                {
                    if (!VerifySideEffects())
                    {
                        return;
                    }
                }
            }

            string[] subModelTypeArr =	null;

            // Model data is fetched with no UOM types here, unlike setCalcModelInfo which passes
            // the case's UOM preferences; every out list replaces the matching field.
            rgUtilObj.getModelData(theRegressClass,
                                    subModelTypeArr,
                                    out modelType,
                                    out subModelType,
                                    out uom,
                                    out unit,
                                    out vapFug,
                                    out poyntingList,
                                    out objectiveFunc);

            if (this.cmbRegressionClass.Text.ToString().Equals("LACT") && !this.cmbModelType.Text.ToString().Equals("NRTL"))
                subModelType = null;
            else if (this.cmbRegressionClass.Text.ToString().Equals("EOS") && !this.cmbModelType.Text.ToString().Equals("TBC"))
                subModelType = null;
            
            // The equation list is rebuilt only when the model type differs from the stored one or
            // the list is empty; otherwise the current equation and its border stay as they are.
            if (!this.cmbModelType.Text.Equals(rgCalcOpt.ModelType) || this.cmbSubModelType.Items.Count == 0)
			{
				this.populateComboBox(this.cmbSubModelType, subModelType);
			}
            else
                theSubModelTypeRefreshFlag = false;

			// Must run after getModelData, because it reads the fresh vapFug and poyntingList.
			enableLogFugPoynFields();

            populateComboBox(cmbVapFugacity, vapFug == null ? null : vapFug.ToArray());
            populateComboBox(cmbPoyntingModel, poyntingList == null ? null : poyntingList.ToArray());
            
            // Stores the model type and recolors the dependent boxes: green for defaults (log form
            // LN, temperature K, or one of the six listed property units), blue for other values,
            // the control color when disabled; an equation still to be chosen is red.
            if (rgCalcOpt != null)
			{
				rgCalcOpt.ModelType = cmbModelType.Text;
				
				rgCalcOpt.isModifed = true;
				setBorderColor(cmbModelType, Color.Blue);

                if (theSubModelTypeRefreshFlag)
                {
                    if (cmbSubModelType.Enabled)
                        setBorderColor(cmbSubModelType, Color.Red);
                    else
                        setBorderColor(cmbSubModelType, System.Drawing.SystemColors.Control);
                }
				
				if (cmbLogBasis.Enabled)
				{
					if(cmbLogBasis.Text.Equals("LN"))
						setBorderColor(cmbLogBasis, Color.Green);
					else
						setBorderColor(cmbLogBasis, Color.Blue);
				}
				else
					setBorderColor(cmbLogBasis, System.Drawing.SystemColors.Control);



				if (cmbPropUnit.Enabled)
				{
					if((cmbPropUnit.Text.Equals("Pa"))|| (cmbPropUnit.Text.Equals("J/Kg"))||
						(cmbPropUnit.Text.Equals("Kg/Lit")) || (cmbPropUnit.Text.Equals("CP"))||
						(cmbPropUnit.Text.Equals("W/M-K")) || (cmbPropUnit.Text.Equals("Dyne/cm")))
					{
						setBorderColor(cmbPropUnit, Color.Green);
					}
					else
						setBorderColor(cmbPropUnit, Color.Blue);
				}
				else
					setBorderColor(cmbPropUnit, System.Drawing.SystemColors.Control);


				if (cmbTempUnit.Enabled)
				{
					if(cmbTempUnit.Text.Equals("K"))
						setBorderColor(cmbTempUnit, Color.Green);
					else 
						setBorderColor(cmbTempUnit, Color.Blue);
				}
				else
					setBorderColor(cmbTempUnit, System.Drawing.SystemColors.Control);
			}

            // setUomFields may refill the unit boxes and change their text, so their colors are
            // computed again after it.
            setUomFields();

            if (cmbPropUnit.Enabled)
            {
                if ((cmbPropUnit.Text.Equals("Pa")) || (cmbPropUnit.Text.Equals("J/Kg")) ||
                    (cmbPropUnit.Text.Equals("Kg/Lit")) || (cmbPropUnit.Text.Equals("CP")) ||
                    (cmbPropUnit.Text.Equals("W/M-K")) || (cmbPropUnit.Text.Equals("Dyne/cm")))
                {
                    setBorderColor(cmbPropUnit, Color.Green);
                }
                else
                    setBorderColor(cmbPropUnit, Color.Blue);
            }
            else
                setBorderColor(cmbPropUnit, System.Drawing.SystemColors.Control);


            if (cmbTempUnit.Enabled)
            {
                if (cmbTempUnit.Text.Equals("K"))
                    setBorderColor(cmbTempUnit, Color.Green);
                else
                    setBorderColor(cmbTempUnit, Color.Blue);
            }
            else
                setBorderColor(cmbTempUnit, System.Drawing.SystemColors.Control);

			// Repaints the unit group so the new border colors show.
			grpBoxUOM.Refresh();

			loadEqnImage();
		}

		/// <summary>
		/// Only PROPERTY uses units. For it, the property unit defaults to the first entry, and the
		/// temperature to the unit stored with the correlation (the fourth item returned by
		/// GetCorrelation) or else the first entry.
		/// </summary>
		private void setUomFields()
		{
			// The unit group is disabled first and enabled again only for PROPERTY.
			grpBoxUOM.Enabled				= false;

			string strRegClass				= this.cmbRegressionClass.Text.ToString();

			if(strRegClass.Equals("PROPERTY"))
			{
                // Keeps the record's class in step with the box before the units are read from the
                // record.
                if (rgCalcOpt != null && !rgCalcOpt.RegClass.Equals(strRegClass))
                    rgCalcOpt.RegClass = strRegClass;

				grpBoxUOM.Enabled				= true;

				cmbTempUnit.Enabled				= true;
				if (!lblTemp.Enabled)		lblTemp.Enabled		= true;

				cmbPropUnit.Enabled				= true;
				if (!lblProperty.Enabled)	lblProperty.Enabled	= true;


                if (rgCalcOpt != null)
                {
                    RGDataAccess rgdbaccess = TDMAccess.RGDataAccess.getInstance();

                    int regId = rgdbaccess.getRegressCaseId(rgCalcOpt.CaseName);
                    int optId = rgdbaccess.getCalcOption(regId, rgCalcOpt.CalcOptName);

                    ArrayList PropInfo = rgdbaccess.GetCorrelation(regId, optId);

                    string[] thePropUomArr = rgCalcOpt.GetPropUoms();
                    string[] theTempUomArr = rgCalcOpt.GetTempUoms();

                    cmbPropUnit.Items.Clear();
                    cmbPropUnit.Items.AddRange(thePropUomArr);
                    if (thePropUomArr != null && thePropUomArr.Length != 0)
                    {
                        this.cmbPropUnit.Text = thePropUomArr[0];
                        this.cmbPropUnit.Text = thePropUomArr[0].ToString();
                    }

                    cmbTempUnit.Items.Clear();
                    cmbTempUnit.Items.AddRange(theTempUomArr);
                    if (theTempUomArr != null && theTempUomArr.Length != 0)
                    {
                        if ((string)PropInfo[3] != "")
                        {
                            this.cmbTempUnit.Text = (string)PropInfo[3];
                            this.cmbTempUnit.Text = PropInfo[3].ToString();
                        }
                        else
                        {
                            this.cmbTempUnit.Text = theTempUomArr[0];
                            this.cmbTempUnit.Text = theTempUomArr[0].ToString();
                        }
                    }
                }
			}
			else
			{
				// For other classes only the labels are greyed; the combo boxes keep their current
				// state.
				lblTemp.Enabled					= false;

				lblProperty.Enabled				= false;
			}
		}

		/// <summary>
		/// The log form is allowed only for PROPERTY, and only when the record reports
		/// IsLogSupported; the ternary reads rgCalcOpt only in that case. Fugacity and Poynting
		/// boxes are enabled when their lists from getModelData are non-empty.
		/// </summary>
		private void enableLogFugPoynFields()
		{
            cmbLogBasis.Enabled					= this.cmbRegressionClass.Text.ToString().Equals("PROPERTY")
                                                    ? rgCalcOpt.IsLogSupported() : false;

            cmbPoyntingModel.Enabled			= poyntingList != null && poyntingList.Count != 0;

			cmbVapFugacity.Enabled				= vapFug != null && vapFug.Count != 0;

			if (!cmbLogBasis.Enabled)
			{ //This needs to turn off regardless ofcourse
                cmbLogBasis.Text					= "";
				lblLogBasis.Enabled				= false;
			}
			else
			{
				if (!lblLogBasis.Enabled)
					lblLogBasis.Enabled = true;
			}

			if(!cmbPoyntingModel.Enabled)
			{
				lblPoyntingModel.Enabled		= false;
			}
			else
			{
				if (!lblPoyntingModel.Enabled)
					lblPoyntingModel.Enabled = true;
			}

			if(!cmbVapFugacity.Enabled)
			{
				lblVapFug.Enabled				= false;
			}
			else
			{
				if (!lblVapFug.Enabled)
					lblVapFug.Enabled = true;
			}
		}

		/// <summary>
		/// Refills the controls from the record; the handlers have already written edits into
		/// rgCalcOpt, so those edits show again rather than being undone.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			setDataInGui();
		}

		/// <summary>
		/// The old image is disposed before a new one loads, releasing the file that Image.FromFile
		/// keeps open. The equation index depends on the class: PROPERTY parses the equation text
		/// as a number, ALPHA uses its position in the list, every other class passes -1.
		/// </summary>
		private void loadEqnImage()
		{
            Image oldEqnImage = picBoxEqn2.Image;
            picBoxEqn2.Image = null;
            if (oldEqnImage != null)
                oldEqnImage.Dispose();

			string theRegClass						= this.cmbRegressionClass.Text.ToUpper();
			string theModelType						= this.cmbModelType.Text.ToUpper();

			int theEquation							= -1;

			fileName								= "";

			if (theRegClass.Equals("PROPERTY"))
			{
				try
				{
					// Empty text keeps -1; text that is not a number is caught and also gives -1.
					if (this.cmbSubModelType.Text.Trim().Length != 0)
						theEquation					= Convert.ToInt32(this.cmbSubModelType.Text);
				}
				catch(Exception ex)
				{
					System.Console.WriteLine("ex=" + ex.ToString());
					theEquation = -1;
				}
			}
			else if (theRegClass.Equals("ALPHA"))
			{
				try
				{
					theEquation					= this.cmbSubModelType.SelectedIndex;
				}
				catch(Exception ex)
				{
					System.Console.WriteLine("ex=" + ex.ToString());
					theEquation					= -1;
				}
			}

			// Needs a loaded record, since the bank format comes from rgCalcOpt.
			fileName= RGUtil.getInstance().GetCalcOptionEqnFilePath(theRegClass,
				theEquation,
				theModelType,
				rgCalcOpt.GetBankFormat());

            picBoxEqn2.BackColor = System.Drawing.SystemColors.Window;

            if (System.IO.File.Exists(fileName))
            {
    			picBoxEqn2.Image								= Image.FromFile(fileName);

                // An image shorter than the 104-pixel box shows at natural size; a taller one, say
                // 150 pixels, is zoomed to fit.
                if (picBoxEqn2.Size.Height > picBoxEqn2.Image.Size.Height)

                    picBoxEqn2.ImageSizeMode = SizeMode.Normal;

                else
                    picBoxEqn2.ImageSizeMode = SizeMode.Zoom;
            }
            else
            {
                picBoxEqn2.Image = null;
                picBoxEqn2.BackColor = System.Drawing.SystemColors.Window;
                picBoxEqn2.ImageSizeMode = SizeMode.Normal;
            }
		}

		/// <summary>
		/// Old-style numbers map to a two-digit file name, e.g. 3 gives rgobj03.bmp and 11 gives
		/// rgobj11.bmp; text that is not a number leaves -1, which gives rgobj0-1.bmp. Named
		/// functions map to four fixed files, and any other name leaves the path empty, which
		/// File.Exists rejects, so the viewer is cleared.
		/// </summary>
		private void loadObjFuncImage()
		{
			string bmpdirpath			= TDMInstallInfo.GetInstance().BMPDIRPATH;
			bmpdirpath					+= "\\";

			string objFuncCombo			= "";
			string strFileName			= "";

			if (chkBoxObjFuncStyle.Checked)
			{
				int objFuncNum			= -1;
				objFuncCombo			= cmbOldObjFunc.Text;

				try
				{
					objFuncNum = Convert.ToInt32(objFuncCombo);
				}
				catch(Exception ex)
				{
					System.Console.WriteLine("ex=" + ex.ToString());
				}

				if (objFuncNum < 10)
					strFileName 		= bmpdirpath + "rgobj0" + objFuncNum.ToString() + ".bmp";
				else
					strFileName			= bmpdirpath + "rgobj" + objFuncNum.ToString() + ".bmp";
			}
			else
			{
				objFuncCombo			= cmbObjFunction.Text;

				if (objFuncCombo != null)
				{
					if (objFuncCombo.Equals("Relative Error"))
						strFileName		= bmpdirpath + "Rel_objfunc.bmp";
					else if (objFuncCombo.Equals("Absolute Error"))
						strFileName		= bmpdirpath + "Abs_objfunc.bmp";
					else if (objFuncCombo.Equals("Average Error"))
						strFileName		= bmpdirpath + "Avg_objfunc.bmp";
					else if (objFuncCombo.Equals("Maximum Likelihood"))
						strFileName		= bmpdirpath + "Max_objfunc.bmp";
				}
			}

            if (System.IO.File.Exists(strFileName))
            {
                if (picBoxObjFunc.Image != null)
                    picBoxObjFunc.Image.Dispose();

                picBoxObjFunc.Image = Image.FromFile(strFileName);
                // The viewer is resized to the image, so the objective function image is never
                // scaled.
                picBoxObjFunc.Size = picBoxObjFunc.Image.Size;
                picBoxObjFunc.ImageSizeMode = SizeMode.Normal;
            }
            else
            {
                picBoxObjFunc.Image = null;
                picBoxObjFunc.BackColor = System.Drawing.SystemColors.Window;
            }
		}
   
		/// <summary>
		/// Index -1 means code cleared the list; nothing to update.
		/// </summary>
		private void cmbSubModelType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            if (((ComboBox)sender).SelectedIndex == -1)
                return;

            bool alreadyChanging = false;

            // Re-selecting the stored value skips the prompt: for LACT the NRTL type name, for
            // PROPERTY the equation number. ALPHA and EOS changes always reach VerifySideEffects.
            if (((ComboBox)cmbRegressionClass).SelectedItem != null)
            {
                if (((ComboBox)cmbRegressionClass).SelectedItem.Equals("LACT"))
                {
                    if (((ComboBox)sender).SelectedItem.Equals(Enum.GetName(typeof(CalcOption.e_nrtltype), rgCalcOpt.NrtlType)))
                    {
                        alreadyChanging = true; // User might be changing a PROP calc options, we don't need to check this model type is active otherwise all existing data will be lost
                    }
                }
                if (((ComboBox)cmbRegressionClass).SelectedItem.Equals("PROPERTY"))
                {
                    if (((ComboBox)sender).SelectedItem.ToString().Equals(rgCalcOpt.Equation.ToString()))
                    {
                        alreadyChanging = true; // User might be changing a PROP calc options, we don't need to check this model type is active otherwise all existing data will be lost
                    }
                }
            }                

            // The image follows the selection even if the user then declines the change.
            loadEqnImage();

            if (!alreadyChanging)
            {
                if (!VerifySideEffects())
                    return;
            }

			if (rgCalcOpt != null)
			{
				if (rgCalcOpt.RegClass != null)
				{
					// The record is updated only when its class matches the box; otherwise only
					// the colors change.
					if(rgCalcOpt.RegClass.Equals(this.cmbRegressionClass.Text))
					{
						if (rgCalcOpt.RegClass.Equals("ALPHA"))
						{
							rgCalcOpt.TranslateTextToEqn(this.cmbSubModelType.Text.ToString());
						}
						else if (rgCalcOpt.RegClass.Equals("PROPERTY"))
						{
                            int oldEquation = rgCalcOpt.Equation;
                            // The PROPERTY equation box holds numbers, so the text is parsed
                            // directly into Equation.
                            rgCalcOpt.Equation = int.Parse(this.cmbSubModelType.Text.ToString());
                            
                            // check if it is applicable to the current correlation
                            // as a user can change the component, but the equation which is custom may not be applicable

                            TDMDataValidation tdv = new TDMDataValidation();
                            // The correlation comes from the model type name through
                            // GetCorrelationIndex; the equation must suit that correlation and
                            // must not depend on it.
                            int corrId = (int) GetCorrelationIndex(rgCalcOpt);

                            bool applicable = tdv.IsEqnApplicableToCorrId(rgCalcOpt.Equation, corrId);
                            
                            if (applicable)
                            {
                                // check if the equation is applicable to the component we're working on.
                                applicable = tdv.IsEqnNotDependentOnCorrId(rgCalcOpt.Equation, corrId);
                            }

                            // An equation that does not fit is undone: the previous one is
                            // restored, or 0 when it equals the new one, and the whole view is
                            // refilled so the box shows the restored equation.
                            if (!applicable)
                            {
                                if (rgCalcOpt.Equation == oldEquation) oldEquation = 0;
                                rgCalcOpt.Equation = oldEquation;
                                setDataInGui(); // change the label that tells the user which equation it is
                                return;                                
                            }

                            // When the equation supports a log form, the first two names of
                            // e_logBasis are offered with the first selected; the record receives
                            // it directly only when the box was just enabled, otherwise through
                            // the log handler.
                            if (rgCalcOpt.IsLogSupported())
                            {
                                this.cmbLogBasis.Items.Clear();
                                string[] arrlogs = Enum.GetNames(typeof(e_logBasis));

                                this.cmbLogBasis.Items.Add(arrlogs[0]);
                                this.cmbLogBasis.Items.Add(arrlogs[1]);

                                if (!this.cmbLogBasis.Enabled)
                                {
                                    this.cmbLogBasis.Enabled = true;
                                    this.cmbLogBasis.Text = arrlogs[0];
                                    rgCalcOpt.TranslateTextToLog(this.cmbLogBasis.Text.ToString());
                                    lblLogBasis.Enabled = true;
                                    setBorderColor(this.cmbLogBasis, Color.Green);
                                }

                                this.cmbLogBasis.Text = arrlogs[0];

                            }
                            else
                            {
                                if (this.cmbLogBasis.Enabled)
                                {
                                    this.cmbLogBasis.Items.Clear();
                                    this.cmbLogBasis.Enabled = false;
                                    lblLogBasis.Enabled = false;
                                    setBorderColor(this.cmbLogBasis, System.Drawing.SystemColors.Control);
                                }
                            }

                            // temperature, these are the Correlation-Equation applicable temperature units
                            this.cmbTempUnit.Items.Clear();
                            // The temperature list holds only units valid for this equation;
                            // selecting the first fires the temperature handler, which stores it.
                            this.cmbTempUnit.Items.AddRange(TdmUtils.GetApplicableTempUnits(this.cmbSubModelType.Text));
                            this.cmbTempUnit.Text = this.cmbTempUnit.Items[0].ToString();                            
						}
						else if (rgCalcOpt.RegClass.Equals("LACT"))
						{
                            if (rgCalcOpt.ModelType.Equals("NRTL"))
                            {
                                rgCalcOpt.TranslateTextToNrtl(this.cmbSubModelType.Text.ToString());
                            }
						}
                        else if (rgCalcOpt.RegClass.Equals("EOS"))
                        {
                            if (rgCalcOpt.ModelType.Equals("TBC"))
                            {
                                rgCalcOpt.TranslateTextToNrtl(this.cmbSubModelType.Text.ToString());
                            }
                        }

                        loadEqnImage();

						rgCalcOpt.isModifed = true;
					}

					// The equation is marked as chosen even when the record's class did not match.
					setBorderColor(this.cmbSubModelType, Color.Blue);

					if (cmbPropUnit.Enabled)
					{
						if((cmbPropUnit.Text.Equals("Pa"))|| (cmbPropUnit.Text.Equals("J/Kg"))||
							(cmbPropUnit.Text.Equals("Kg/Lit")) || (cmbPropUnit.Text.Equals("CP"))||
							(cmbPropUnit.Text.Equals("W/M-K")) || (cmbPropUnit.Text.Equals("Dyne/cm")))
						{
							setBorderColor(cmbPropUnit, Color.Green);
						}
						else
							setBorderColor(cmbPropUnit, Color.Blue);
					}
					else
						setBorderColor(cmbPropUnit, System.Drawing.SystemColors.Control);


					if (cmbTempUnit.Enabled)
					{
						if(cmbTempUnit.Text.Equals("K"))
							setBorderColor(cmbTempUnit, Color.Green);
						else 
							setBorderColor(cmbTempUnit, Color.Blue);
					}
					else
						setBorderColor(cmbTempUnit, System.Drawing.SystemColors.Control);
				}
			}
		}

		/// <summary>
		/// Loads the matching image, stores the choice and marks Relative Error, the default, in
		/// green.
		/// </summary>
		private void cmbObjFunction_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			loadObjFuncImage();

			if (rgCalcOpt != null)
			{
				rgCalcOpt.ObjFunction		= cmbObjFunction.Text.ToString();
				rgCalcOpt.isModifed			= true;

				if(cmbObjFunction.Text.ToString().Equals("Relative Error"))
					setBorderColor(sender, Color.Green);
				else
					setBorderColor(sender, Color.Blue);
			}
		}

		/// <summary>
		/// Without a record or case name the class is marked red and no model types are filled.
		/// Otherwise the case's UOM preferences are read and passed to getModelData, whose lists
		/// replace the fields.
		/// </summary>
		private void setCalcModelInfo()
		{
            RGDataAccess rgda								= RGDataAccess.getInstance();
			int regressCaseId				= -1;
			int  uomPref					= -1;
			string[] rgUOMType				= null;

			if ((rgCalcOpt != null) && (rgCalcOpt.CaseName != null))
			{
				regressCaseId				= rgda.getRegressCaseId(rgCalcOpt.CaseName);
                string theVersion;
                long a,b;
                // Only the UOM type list is used; the other out values are discarded.
                uomPref                         = rgda.getUOMPreferences(regressCaseId, out rgUOMType, out theVersion, out a, out b);
                cmbRegressionClass.setColor(Color.Blue);
			}
			else
            {
                cmbRegressionClass.setColor(Color.Red);
				return;
			}


           
			//following were for use only on property
			rgUtilObj.getModelData(this.cmbRegressionClass.Text.ToString(),
									rgUOMType,
									out modelType,
									out subModelType,
									out uom,
									out unit,
									out vapFug,
									out poyntingList,
									out objectiveFunc);

            // For EOS and LACT the model types come from the first list of GetEosLactList instead
            // of getModelData.
            if (this.cmbRegressionClass.Text.ToString().Equals("EOS") || this.cmbRegressionClass.Text.ToString().Equals("LACT"))
                modelType = (System.Collections.ArrayList)rgda.GetEosLactList(this.cmbRegressionClass.Text.ToString())[0];
			
			// modelType must be non-null here, as ToArray is called on it.
			populateComboBox(this.cmbModelType, modelType.ToArray());
		}

		/// <summary>
		/// 50 is the default iteration count, so it is marked green.
		/// </summary>
		private void nupMaxIters_ValueChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				rgCalcOpt.MaxIters			= nupMaxIters.Value;
				rgCalcOpt.isModifed			= true;

				if(nupMaxIters.Value == Convert.ToDecimal(50))
					setBorderColor(sender, Color.Green);
				else
					setBorderColor(sender, Color.Blue);

				groupBox7.Refresh();
			}
		}

		/// <summary>
		/// Accuracy must be a whole number; other text throws in int.Parse and is ignored, leaving
		/// the stored value unchanged. The handler is also wired to Enter, so focusing the box
		/// stores the value again and sets isModifed. 6 is the default and shows green.
		/// </summary>
		private void txtTolerance_TextChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				try
				{
					rgCalcOpt.Accuracy			=  int.Parse(txtTolerance.Text);					   
					rgCalcOpt.isModifed			= true;

					if(txtTolerance.Text.Equals("6"))
						setBorderColor(sender, Color.Green);
					else
						setBorderColor(sender, Color.Blue);
					
					groupBox7.Refresh();
				}
				catch(Exception)
				{
				}
			}
		}


		/// <summary>
		/// Copies the spinner value into the record only when it differs, so isModifed is set only
		/// on a real difference.
		/// </summary>
		public void CheckGUIChanges()
		{
			if (rgCalcOpt != null)
			{
				if ( nupMaxIters.Value != rgCalcOpt.MaxIters )
				{
					rgCalcOpt.MaxIters		= nupMaxIters.Value;
					rgCalcOpt.isModifed		= true;
				}
			}
			
		}//end of CheckGUIChanges

		/// <summary>
		/// Stores the unit; Pa, J/Kg, Kg/Lit, CP, W/M-K and Dyne/cm count as defaults and show
		/// green.
		/// </summary>
		private void cmbPropUnit_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				rgCalcOpt.PropUnit = this.cmbPropUnit.Text.ToString();
				rgCalcOpt.isModifed = true;

				if ((cmbPropUnit.Text.Equals("Pa"))|| (cmbPropUnit.Text.Equals("J/Kg"))||
					(cmbPropUnit.Text.Equals("Kg/Lit")) || (cmbPropUnit.Text.Equals("CP"))||
					(cmbPropUnit.Text.Equals("W/M-K")) || (cmbPropUnit.Text.Equals("Dyne/cm")))
				{
					setBorderColor(cmbPropUnit, Color.Green);
				}
				else
					setBorderColor(cmbPropUnit, Color.Blue);
			}
		}

		/// <summary>
		/// Stores the temperature unit; K counts as the default and shows green.
		/// </summary>
		private void cmbTempUnit_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				rgCalcOpt.TempUnit			= this.cmbTempUnit.Text.ToString();
				rgCalcOpt.isModifed			= true;

				if(cmbTempUnit.Text.Equals("K"))
					setBorderColor(cmbTempUnit, Color.Green);
				else
					setBorderColor(cmbTempUnit, Color.Blue);
			}
		}

		/// <summary>
		/// The record translates the text to its log basis; LN is the default and shows green.
		/// </summary>
		private void cmbLogBasis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
                rgCalcOpt.TranslateTextToLog(this.cmbLogBasis.Text.ToString());
				
                rgCalcOpt.isModifed			= true;
				
                if (cmbLogBasis.Text.Equals("LN")) 
					setBorderColor(sender, Color.Green);
				else
					setBorderColor(sender, Color.Blue);
			}
		}


		/// <summary>
		/// Verifies that if CalcOption is already registered with one or more CalcScenarios,
		/// then the side effects are known by the user and he/she wants to continue this
		/// action.
		/// </summary>
		/// <returns>true if side effects are allowed, false otherwise</returns>
		private bool VerifySideEffects()
		{
			// True lets the caller continue; false means the user declined and the stored record
			// has been reloaded.
			bool okFlag = true;

			// Set only during the reload after a No, so the handlers fired by that reload pass
			// without prompting.
			if( isAlreadyVerified )
				return okFlag;



			//1. CalcOption is registered with CalcScenario(s)
			if( (rgCalcOpt != null) && (!rgCalcOpt.isLoading) && rgCalcOpt.isModifed)
			{
				// The prompt applies only to a saved record with pending edits that is registered
				// with scenarios; only scenarios that hold data sets are named.
				RGDataAccess rgda				= RGDataAccess.getInstance();
				int regCaseId					= rgda.getRegressCaseId( rgCalcOpt.CaseName );
				int calcOptId					= rgda.getCalcOption( regCaseId,rgCalcOpt.CalcOptName );

				ArrayList scenarios				= rgda.GetRegisteredCalcScenariosForCalcOpt( regCaseId,
																							calcOptId );
				
				if ((scenarios != null) && (scenarios.Count > 0))
				{
					RGScenario curScenario		= null;
					string scenarioNames		= "";
					for(int i = 0; i < scenarios.Count; i++)
					{
						curScenario				= rgda.getScenario( regCaseId, Convert.ToInt32(scenarios[i]) );
						if ((curScenario.DataSets != null)  && (curScenario.DataSets.Count > 0))
							scenarioNames		= scenarioNames + curScenario.ScenarioNm + ",";
					}

					// No registered scenario holds data sets, so the change goes ahead without
					// asking.
					if (scenarioNames.Equals(""))
						return okFlag;
					else
						scenarioNames			= scenarioNames.Substring(0,scenarioNames.Length-1) + ". ";

					DialogResult result			= MessageBox.Show( this,
						"The CalcOptions " + rgCalcOpt.CalcOptName + " is being used by the " +
						"following CalcScenarios:" + "\n" + scenarioNames +
						"Changing the CalcOptions type will invalidate the above CalcScenarios." + "\n" +
						"The Scenario Setup & Regression Parameters Data will be lost." + "\n" + 
						"\n" + "Continue with changes?",
						"Side Effects Detected!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning );

					// On Yes every registered scenario is rebuilt, including those without data
					// sets: its data sets are removed and added back, it is unregistered and
					// registered again, and its parameters are reset and saved.
					if (result == DialogResult.Yes)
					{
						//regenerate scenario filter models and register
						int scenarioId			= -1;
						for (int i = 0; i < scenarios.Count; i++)
						{
							scenarioId					= Convert.ToInt32( scenarios[i] );
							curScenario					= rgda.getScenario( regCaseId, scenarioId );

                            // ALPHA and PROPERTY scenarios reset their parameters as not NFE
                            // dependent; every other class as dependent.
                            bool isPropNfeDependent;
                            // if it's not property, then set the NFE dependence flag of the scenario to true (VL,VLL,LLE)
                            if (this.cmbRegressionClass.Text.Equals("ALPHA") || this.cmbRegressionClass.Text.Equals("PROPERTY"))
                                isPropNfeDependent = false;
                            else
                                isPropNfeDependent = true;

							ArrayList datasetNames      = rgda.GetDataSetList(regCaseId,curScenario.ScenarioNm);
							for (int x = 0; x < datasetNames.Count;x++ )
							{
								long dataSetId			= rgda.getDSId(regCaseId,datasetNames[x].ToString());
								rgda.RemDataSetScen(regCaseId,curScenario.ScenarioNm,(int) dataSetId);
								rgda.addDataSetScen(regCaseId,curScenario.ScenarioNm,(int) dataSetId);
							}

							//unregister
							rgda.UnregisterCalcScenarioForCalcOpt(regCaseId,
																		calcOptId,
																		scenarioId);

							//register
							rgda.RegisterCalcScenarioForCalcOpt( regCaseId, calcOptId, scenarioId);

							//reset params
							curScenario.ResetRGParams( isPropNfeDependent );
							rgda.SetParamsAttrs(regCaseId, scenarioId, curScenario.RegParams);
						}
						isAlreadyVerified			= false;
						okFlag = true;
					}
					else
					{
                        // On No the record is read back from the database and shown again;
                        // isAlreadyVerified lets that reload pass the handlers without a second
                        // prompt, and loadData clears it when done.
                        CalcOption rgCalcOption2;

                        rgCalcOption2 = CalcOption.ReadServerData(regCaseId, calcOptId); ;
                        rgCalcOpt = rgCalcOption2;
                        isAlreadyVerified = true;

                        this.loadData(rgCalcOpt);
						okFlag = false;
					}
				}
			}

			return okFlag;
		}

		/// <summary>
		/// Both radios route here; UseKval follows rdKVal only, and rdFugacity is its complement in
		/// the same group.
		/// </summary>
		private void chkBoxUseKval_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				rgCalcOpt.UseKval		= rdKVal.Checked;
				rgCalcOpt.isModifed		= true;
			}
		}

		private void chkBoxAggrResid_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				rgCalcOpt.AggrResid		= chkBoxAggrResid.Checked;
				rgCalcOpt.isModifed		= true;
			}
		}

		#region Method Slate stuff

		/// <summary>
		/// Opens the method slate editor for the case, then rebuilds the slate list from the
		/// database.
		/// </summary>
		private void btnMTSlates_Click(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				int retVal;
				RGDataAccess rgda			= RGDataAccess.getInstance();
				int regCaseId				= rgda.getRegressCaseId( rgCalcOpt.CaseName );
				
				retVal						= rgda.CallMTGUI( regCaseId );
				
				RefreshMethodSlateView();
			}
		}

		/// <summary>
		/// The placeholder text detaches any slate (id 0, empty MethodSlate); any other name is
		/// looked up in GetMethodSlates to get its id, and that name is expected to be in the
		/// table. RefreshMethodSlateView's selection also fires this, writing the slate to the
		/// database.
		/// </summary>
		private void cmbMTSlates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (rgCalcOpt != null)
			{
				int retVal					= -1;

				RGDataAccess rgda			= RGDataAccess.getInstance();
				int regCaseId				= rgda.getRegressCaseId( rgCalcOpt.CaseName );
				int calcOptId				= rgda.getCalcOption( regCaseId, rgCalcOpt.CalcOptName );
				
				if (cmbMTSlates.Text.Equals(strMethSlateFromModel))
				{
					retVal					= rgda.SetMethodSlateForCalcOpt(regCaseId,calcOptId,0);
					rgCalcOpt.MethodSlate	= "";
					setBorderColorMTSlate();
				}
				else
				{
					rgCalcOpt.MethodSlate	= cmbMTSlates.Text.ToString();		
				
					Hashtable ht				= rgda.GetMethodSlates(regCaseId,calcOptId);
					int theSlateId				= Convert.ToInt32( ht[cmbMTSlates.Text].ToString() );

					retVal					= rgda.SetMethodSlateForCalcOpt(regCaseId,calcOptId,theSlateId);

					setBorderColorMTSlate();
				}
			}
		}
		/// <summary>
		/// Switches which objective function box is active and stores that box's value; the old
		/// image is disposed first and then reloaded for the new style.
		/// </summary>
		private void chkBoxObjFuncStyle_CheckStateChanged(object sender, System.EventArgs e)
		{
			Image oldObjFuncImage						= picBoxObjFunc.Image;
			picBoxObjFunc.Image							= null;
			if (oldObjFuncImage != null)
				oldObjFuncImage.Dispose();
			picBoxObjFunc.BackColor						= System.Drawing.SystemColors.Control;

			if (chkBoxObjFuncStyle.Checked)
			{
				cmbObjFunction.Enabled					= false;
				cmbOldObjFunc.Enabled					= true;

				if (rgCalcOpt != null)
				{
					rgCalcOpt.ObjFunction				= cmbOldObjFunc.Text.ToString();
					rgCalcOpt.isModifed					= true;
				}
			}
			else
			{
				cmbOldObjFunc.Enabled					= false;
				cmbObjFunction.Enabled					= true;

				if (rgCalcOpt != null)
				{
					rgCalcOpt.ObjFunction				= cmbObjFunction.Text.ToString();
					rgCalcOpt.isModifed					= true;
				}
			}

			loadObjFuncImage();
		}



		/// <summary>
		/// Expects sysList as a short[] holding the count at [0], a short[] of indices and a
		/// string[] of names. Matching ignores case, the last match wins and -1 means none; names
		/// {A, B} with indices {4, 7} and "b" give 7.
		/// </summary>
		private short getIndexFromSysName( ArrayList sysList, string sysType )
		{
			short theIndex							= -1;

			short numSystems						= ((short[])sysList[0])[0];
			short[] theArray						= (short[]) sysList[1];
			string[] theSystems						= (string[])sysList[2];
			
			for (int i = 0; i < numSystems; i++)
			{
				if (theSystems[i].ToUpper() == sysType.ToUpper())
				{
					theIndex						= theArray[i];
				}
			}

			return theIndex;
		}
		#endregion

        /// <summary>
        /// Every keystroke stores the description and marks the record modified.
        /// </summary>
        private void txtDesc_TextChanged(object sender, EventArgs e)
        {
            if (rgCalcOpt == null)
                return;
            rgCalcOpt.Desc = txtDesc.Text;
            rgCalcOpt.isModifed = true;
        }

        /// <summary>
        /// Keeps the class box red while empty and blue once chosen, each time it is invalidated.
        /// </summary>
        private void cmbRegressionClass_Invalidated(object sender, InvalidateEventArgs e)
        {
            if (cmbRegressionClass.Text == "")
                cmbRegressionClass.setColor(Color.Red);
            else
                cmbRegressionClass.setColor(Color.Blue);
        }
        /// <summary>
        /// Applies only with no record or a NOENTRY record: class red, objective function,
        /// iterations and accuracy green at defaults and blue otherwise, dependent boxes greyed.
        /// </summary>
        private void resetColors()
        {
            if (rgCalcOpt == null || (rgCalcOpt.RegClass.Equals("NOENTRY")))
            {
                setBorderColor(this.cmbRegressionClass, Color.Red);
                
                if (this.cmbObjFunction.Text != null)
                {
                    if (cmbObjFunction.Text.ToString().Equals("Relative Error"))
                        setBorderColor(cmbObjFunction, Color.Green);
                    else
                        setBorderColor(cmbObjFunction, Color.Blue);

                }
                else
                    setBorderColor(cmbObjFunction, Color.Green);

                setBorderColor(this.cmbModelType, SystemColors.Control);
                setBorderColor(this.cmbSubModelType, System.Drawing.SystemColors.Control);
                setBorderColor(this.cmbLogBasis, System.Drawing.SystemColors.Control);
                setBorderColor(this.cmbPropUnit, System.Drawing.SystemColors.Control);
                setBorderColor(this.cmbTempUnit, System.Drawing.SystemColors.Control);

                setBorderColorMTSlate();

                if (nupMaxIters.Value.Equals(Convert.ToDecimal(50)))
                    setBorderColor(nupMaxIters, Color.Green);
                else
                    setBorderColor(nupMaxIters, Color.Blue);

                if (txtTolerance.Text.Equals("6"))
                    setBorderColor(txtTolerance, Color.Green);
                else
                    setBorderColor(txtTolerance, Color.Blue);

            }

        }

        /// <summary>
        /// Rebuilds the slate list: the placeholder first, then slate names sorted by SortedList.
        /// Slate id 0 means no slate and selects the placeholder; otherwise the name with that id
        /// is selected, and if none matches the text is left as it is. Selecting fires
        /// cmbMTSlates_SelectedIndexChanged.
        /// </summary>
        private void RefreshMethodSlateView()
        {
            if (this.rgCalcOpt != null)
            {
                SortedList theSortedList = new SortedList();
                RGDataAccess rgda           = RGDataAccess.getInstance();
                int regCaseId               = rgda.getRegressCaseId( rgCalcOpt.CaseName );
                int calcOptId               = rgda.getCalcOption( regCaseId, rgCalcOpt.CalcOptName );

                Hashtable ht                = rgda.GetMethodSlates( regCaseId, calcOptId );
                foreach (object aKey in ht.Keys)
                    theSortedList.Add(aKey, ht[aKey]);

                cmbMTSlates.Items.Clear();
                cmbMTSlates.Items.Add( strMethSlateFromModel );

                foreach (object aKey in theSortedList.Keys)
                    cmbMTSlates.Items.Add( aKey.ToString() );

                int theSlateId              = rgda.GetMethodSlateForCalcOpt( regCaseId, calcOptId );
                if (theSlateId == 0)
                {
                    cmbMTSlates.Text        = strMethSlateFromModel;
                }
                else
                {
                    foreach (object aKey in theSortedList.Keys)
                    {
                        if (theSlateId == Convert.ToInt32(theSortedList[aKey].ToString()))
                        {
                            cmbMTSlates.Text = aKey.ToString();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The fugacity radio shares the K-value handler.
        /// </summary>
        private void rdFugacity_CheckedChanged(object sender, EventArgs e)
        {
            chkBoxUseKval_CheckStateChanged(sender, e);
        }

        /// <summary>
        /// Stores the solver name and writes all solver settings to the database immediately,
        /// without setting isModifed.
        /// </summary>
        private void cbxSolver_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rgCalcOpt != null)
            {
                rgCalcOpt.SolverId = cbxSolver.SelectedItem.ToString();
                SetSolverOptions();
            }
            
        }

        /// <summary>
        /// Writes the solver, central difference, derivative check, the three print codes and the
        /// output unit in one call; the solver name is translated to its number first.
        /// </summary>
        private void SetSolverOptions()
        {
            RGDataAccess rgda = RGDataAccess.getInstance();
            int regCaseId = rgda.getRegressCaseId(rgCalcOpt.CaseName);
            int calcOptId = rgda.getCalcOption(regCaseId, rgCalcOpt.CalcOptName);

            rgda.SetBasicDetails3(regCaseId, calcOptId, 
                Convert.ToInt16(CalcOption.TranslateTextToSolver(rgCalcOpt.SolverId)), 
                rgCalcOpt.CentralDiff, 
                rgCalcOpt.CheckDeriv,
                Convert.ToInt32( rgCalcOpt.Prn1 ),
                Convert.ToInt32( rgCalcOpt.Prn2 ),
                Convert.ToInt32( rgCalcOpt.Prn3 ),
                Convert.ToInt32( rgCalcOpt.FortIO ));

        }

        /// <summary>
        /// Each checkbox change is written to the database straight away.
        /// </summary>
        private void cbxUseCentralDiff_CheckedChanged(object sender, EventArgs e)
        {
            if (rgCalcOpt != null)
            {
                rgCalcOpt.CentralDiff = cbxUseCentralDiff.Checked;
                SetSolverOptions();
            }
        }

        private void cbxCheckDeriv_CheckedChanged(object sender, EventArgs e)
        {
            if (rgCalcOpt != null)
            {
                rgCalcOpt.CheckDeriv = cbxCheckDeriv.Checked;
                SetSolverOptions();
            }

        }

        /// <summary>
        /// Shared by the four solver text boxes; the text is parsed as a double and rounded to the
        /// nearest long, e.g. 3.7 becomes 4, with halves going to the even number. Text that does
        /// not parse leaves the stored value unchanged, but the settings are still written.
        /// </summary>
        private void tbxPrn1_TextChanged(object sender, EventArgs e)
        {
            if (rgCalcOpt == null)
                return;
            double newValue;
            string text = null;
            if (sender == tbxPrn1)
            {
                text = tbxPrn1.Text;
                if (Double.TryParse(text, out newValue))
                    rgCalcOpt.Prn1 = Convert.ToInt64(newValue);
            }
            else if (sender == tbxPrn2)
            {
                text = tbxPrn2.Text;
                if (Double.TryParse(text, out newValue))
                    rgCalcOpt.Prn2 = Convert.ToInt64(newValue);
            }
            else if (sender == tbxPrn3)
            {
                text = tbxPrn3.Text;
                if (Double.TryParse(text, out newValue))
                    rgCalcOpt.Prn3 = Convert.ToInt64(newValue);
            }
            else if (sender == tbxFortIO)
            {
                text = tbxFortIO.Text;
                if (Double.TryParse(text, out newValue))
                    rgCalcOpt.FortIO = Convert.ToInt64(newValue);
            }

            // text stays null only when the sender is none of the four boxes.
            if (text == null)
                return;

            SetSolverOptions();
        }

        /// <summary>
        /// A disabled slate box is greyed; otherwise no slate (the placeholder) is the default and
        /// shows green, any chosen slate blue.
        /// </summary>
        private void setBorderColorMTSlate()
        {
            if (!cmbMTSlates.Enabled)
                setBorderColor(cmbMTSlates, System.Drawing.SystemColors.Control);
            else
                setBorderColor(cmbMTSlates, cmbMTSlates.Text.Equals(strMethSlateFromModel) ? Color.Green : Color.Blue);
        }
        
        /// <summary>
        /// Maps PROPERTY model type names to correlation ids for the equation checks; Vapor
        /// Pressure and any unknown name both give 0.
        /// </summary>
        private long GetCorrelationIndex(CalcOption rgCalcOption)
        {
            long corrId = 0;

            switch (rgCalcOption.ModelType)
            {
                case("Vapor Pressure"):
                    corrId = 0;
                    break;

                case("Ideal Gas Enthalpy"):
                    corrId = 1;
                    break;
                
                case("Sat Liquid Enthalpy"):
                    corrId = 2;
                    break;

                case("Sat Solid Enthalpy"):
                    corrId = 11;
                    break;

                case("Latent Heat"):
                    corrId = 3;
                    break;

                case("Sat Liquid Density"):
                    corrId = 4;
                    break;

                case("Sat Solid Density"):
                    corrId = 12;
                    break;
                case("Sat Liquid Viscosity"):
                    corrId = 7;
                    break;
                case("Sat Vapor Viscosity"):
                    corrId = 8;
                    break;
                case("Sat Liq Therm Cond"):
                    corrId = 5;
                    break;
                case("Sat Vap Therm Cond"):
                    corrId = 6;
                    break;
                case("Surface Tension"):
                    corrId = 9;
                    break;
                default:
                    break; 
            }

            return corrId;

        }
	}
}
