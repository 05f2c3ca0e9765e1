/*
 * Exposes one historian point whose Value is read live on every access: from the attached
 * parameter instance when one was given, otherwise from the model kernel's variable at the stored
 * variable and element indices. Identity fields are fixed at construction; only ObjectName can
 * change.
 */
using System;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
	public class NewPoint : INewPoint
	{
		private readonly NewCode.ModelKernel mk;
		private readonly IParameterInstance param;
		private readonly int variableIndex;

		public NewPoint(NewCode.ModelKernel modelKernel, int variableIndex, short elementIndex, string name, long objectId, long uniqueId, IParameterInstance param = null)
		{
			mk = modelKernel;
			this.variableIndex = variableIndex;
			ElementIndex = elementIndex;
			ObjectName = name;
			ObjectId = objectId;
			UniqueId = uniqueId;
			this.param = param;
		}

		public long ObjectId { get; }

		public double Value => GetVarOrParamValue();

		public short ElementIndex { get; }

		public long UniqueId { get; }

		public string ObjectName { get; set; }

		/// <summary>
		/// Not cached, so each read of Value reflects the kernel or parameter at that moment.
		/// </summary>
		private double GetVarOrParamValue()
		{
			double varOrParamValue;
			if(param == null)
			{
				try
				{
					varOrParamValue = mk.Variables.A[variableIndex].GetValue(ElementIndex);
				}
				catch(IndexOutOfRangeException)
				{
					// An out-of-range index reads as 0.0 instead of throwing.
					varOrParamValue = 0.0;
				}
			}
			else
			{
				// The instance value is turned into text and parsed; if parsing fails t stays 0,
				// so a non-numeric value reads as 0.
				double.TryParse(param.InstanceValue.ToString(), out var t);
				return t;
			}
			return varOrParamValue;
		}

	    /// <summary>The point's name, as the historian shows it.</summary>
	    public string OriginalFullName => this.ObjectName;

	    /// <summary>A live point has no two-dimensional data, so indexed reads return NaN (as element points do).</summary>
	    public double GetValue(int index1, int index2)
	    {
	        return double.NaN;
	    }
	}
}
