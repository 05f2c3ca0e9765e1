/*
 * Wraps a C1NumericEdit as a double-valued user control with a range check and an automatic number
 * format. VALUE reads the edit's value as a double, giving 0.0 when it is empty. ValueChanged
 * switches between general and scientific format by magnitude. Validated checks the value against
 * LOWRANGE and HIRANGE and shows the result through the ErrorProvider. READONLY and setReadOnly
 * lock the editor in two different ways.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TDMCtlLib 
{
	/// <summary>
	/// Summary description for C1Float.
	/// </summary>
	public class C1Float : System.Windows.Forms.UserControl
	{
		///<summary>
		///variables to store lowest and highest values the numeriuc control
		///can handle
		///</summary>
		private double lowRange;
		/// <summary>
		/// Both limits are 0 until set, so before LOWRANGE and HIRANGE are assigned, any non-zero
		/// entry is flagged as out of range on validation.
		/// </summary>
		private double hiRange;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		public C1.Win.C1Input.C1NumericEdit c1NumericEdit1;
		
		///<summary>
		/// Required designer variable.
		///</summary>
		private System.ComponentModel.IContainer components ;
		
		///<summary>
		/// Default constructer
		///</summary>
		public C1Float()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public double VALUE 
		{
			get
			{
				// Empty input is held as DBNull because EmptyAsNull is set; converting it throws,
				// so an empty editor reads as 0.0.
				try 
				{
					return Convert.ToDouble(c1NumericEdit1.Value);
				} 
				catch (Exception e) 
				{
                    Console.WriteLine(e.StackTrace);
					return 0.0;
				}
			}
			set 
			{
				double myValue = value;
				c1NumericEdit1.Value = myValue;
			}
		}
		public double LOWRANGE 
		{
			get 
			{
				return lowRange;
			}
			set 
			{
				lowRange = value;
			}
		}
		public double HIRANGE 
		{
			get 
			{
				return hiRange;
			}
			set 
			{
				hiRange = value;
			}
		}

		/// <summary>
		/// Sets only the editor's ReadOnly flag, leaving it enabled and its colour unchanged,
		/// unlike setReadOnly.
		/// </summary>
		public bool READONLY {
			get{
				return c1NumericEdit1.ReadOnly;
			}
			set{
				c1NumericEdit1.ReadOnly = value;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
            c1NumericEdit1 = new C1.Win.C1Input.C1NumericEdit();
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)c1NumericEdit1).BeginInit();
            SuspendLayout();
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // c1NumericEdit1
            // 
            c1NumericEdit1.DataType = typeof(double);
            c1NumericEdit1.EmptyAsNull = true;
            c1NumericEdit1.Location = new System.Drawing.Point(0, 0);
            c1NumericEdit1.Name = "c1NumericEdit1";
            c1NumericEdit1.Size = new System.Drawing.Size(88, 20);
            c1NumericEdit1.TabIndex = 2;
            c1NumericEdit1.Tag = null;
            c1NumericEdit1.Value = 0;
            c1NumericEdit1.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.None;
            c1NumericEdit1.TextChanged += new System.EventHandler(c1NumericEdit1_TextChanged);
            c1NumericEdit1.Validated += new System.EventHandler(c1NumericEdit1_Validated);
            c1NumericEdit1.ValueChanged += new System.EventHandler(c1NumericEdit1_ValueChanged);
            // 
            // C1Float
            // 
            Controls.Add(c1NumericEdit1);
            Name = "C1Float";
            Size = new System.Drawing.Size(128, 24);
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            ((System.ComponentModel.ISupportInitialize)c1NumericEdit1).EndInit();
            ResumeLayout(false);

        }
		#endregion

        public void disableUnit()
        {
        }
        public void setReadOnly(bool ronly)
        {
            // Disabling, rather than setting ReadOnly, also keeps focus out of the editor; the
            // back colour marks the state.
            c1NumericEdit1.Enabled = !ronly; 
            if(ronly) c1NumericEdit1.BackColor = Color.WhiteSmoke;
            else c1NumericEdit1.BackColor = Color.White;
        }
		private void axPVUOM1_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
		{
		}

		private void c1NumericEdit1_ValueChanged(object sender, EventArgs e)
		{
            try 
            {
                // Any earlier range error is cleared on each change; Validated sets it again if
                // needed.
                errorProvider1.SetError(this, "");

                if(((C1.Win.C1Input.C1NumericEdit)sender).Value == DBNull.Value)
                    return;

                //automated float type change
                double cellValue = System.Convert.ToDouble(((C1.Win.C1Input.C1NumericEdit)sender).Value);        
                ((C1.Win.C1Input.C1NumericEdit)sender).FormatType = C1.Win.C1Input.FormatTypeEnum.GeneralNumber;
                // Squaring compares magnitude without Math.Abs: |v| > 10000 or |v| < 0.0001
                // switches to scientific, e.g. 12345 squares to about 1.5e8 and -0.00005 to
                // 2.5e-9.
                if((cellValue * cellValue) > 100000000 || (cellValue * cellValue) < 0.00000001)
                {
                    // Zero squares to 0, below the lower bound, so it is excluded to keep general
                    // format.
                    if(cellValue != 0)
                    {
                        ((C1.Win.C1Input.C1NumericEdit)sender).FormatType = C1.Win.C1Input.FormatTypeEnum.Scientific;
                    }
                }
            } catch (Exception eConvertToDouble) 
            {
                Console.WriteLine(eConvertToDouble.StackTrace);
            }
        }


		private void c1NumericEdit1_Validated(object sender, EventArgs e)
		{
            try 
            {
                // Leaving the editor empty resets it to 0 and skips the range check.
                if(((C1.Win.C1Input.C1NumericEdit)sender).Value == DBNull.Value)
                {
                    ((C1.Win.C1Input.C1NumericEdit)sender).Value = 0;
                    errorProvider1.SetError(this, "");
                    return;
                }

                double cellValue = System.Convert.ToDouble(((C1.Win.C1Input.C1NumericEdit)sender).Value);        
                // The bounds are inclusive: a value equal to either limit passes.
                if (cellValue < lowRange || cellValue > hiRange)
                {
                    errorProvider1.SetError(this, "Value is outside the valid range for this entry");
                    return;
                }

                errorProvider1.SetError(this, "");

            } catch (Exception eConvertToDouble) 
            {
                Console.WriteLine(eConvertToDouble.StackTrace);
                // A conversion failure is reported with the same out-of-range message.
                errorProvider1.SetError(this, "Value is outside the valid range for this entry");
            }
		}

		////////////////////////////////////////////////////////////////////////
		private void c1NumericEdit1_TextChanged(object sender, EventArgs e)
		{
		}
	}
}
