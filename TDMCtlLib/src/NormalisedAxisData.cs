/*
 * Rewrites the X and Y data arrays of every series in chart group 0 in place, to apply or undo a
 * per-axis transform. X and Y each hold the axis mode along with the minData and span used in LOG
 * mode. LOG maps each value v to (v - minData)/span, where minData = OFFSET × the smallest visible
 * value and span = (largest - minData)/10. INVERSE replaces v by 1/v. The two-argument
 * updateDataNormalisation first undoes an axis's stored mode with the saved minData and span, then
 * applies the new mode. The no-argument form applies the stored modes to the data as it stands.
 */
using System;
using C1.Win.C1Chart;
namespace TDMCtlLib
{
	public class NormalisedAxisData
	{
		/// <summary>
		/// Per-axis state holding the current mode plus the minData and span used by LOG mode.
		/// These are kept so the transform can be undone later.
		/// </summary>
		public NormalisedData X = new NormalisedData();
		public NormalisedData Y = new NormalisedData();
		/// <summary>
		/// Sets the lower anchor in LOG mode, where minData = OFFSET × the smallest value. A
		/// positive smallest value therefore maps above zero.
		/// </summary>
		public double OFFSET = 0.1;
		public C1Chart chartObj;
		/// <summary>
		/// Series with this label are left out of the range search in GetAxisRangeData, but the
		/// transforms still rewrite them.
		/// </summary>
		public const string hiddenSeriesName = "#hidden";
		/// <summary>
		/// Expects untransformed data. A second call transforms the already-transformed values
		/// again.
		/// </summary>
		public void updateDataNormalisation()
		{
			double minYData, maxYData;
			GetAxisRangeData(chartObj, e_AxisType.Y, out minYData, out maxYData);

			double minXData, maxXData;
			GetAxisRangeData(chartObj, e_AxisType.X, out minXData, out maxXData);

			try
			{
				ChartGroup tempObj = chartObj.ChartGroups.Group0;
				#region X-Axis
				ChartDataSeriesCollection chartSeriesCollect = tempObj.ChartData.SeriesList;
				// NORMAL mode leaves the values untouched.
				if (X.axis_mode == e_AxisMode.NORMAL)
				{
				}
				else if (X.axis_mode == e_AxisMode.LOG)
				{
					// Example: values 2 to 102 give minData 0.2 and span (102 - 0.2)/10 = 10.18.
					// So 102 maps to 10 and 2 to about 0.18; the largest value always maps to 10.
					X.minData = OFFSET * minXData;
					X.maxData = maxXData;
					double diffData = X.maxData - X.minData;
					X.span = diffData / (10.0);

					for (int i = 0; i < chartSeriesCollect.Count; i++)
					{
						ChartDataArray xArray = chartSeriesCollect[i].X;
						for (int cnt = 0; cnt < xArray.Length; cnt++)
						{
							xArray[cnt] = (Convert.ToDouble(xArray[cnt]) - X.minData)
								/ X.span;
						}
					}
				}
				else if (X.axis_mode == e_AxisMode.INVERSE)
				{
					for (int i = 0; i < chartSeriesCollect.Count; i++)
					{
						ChartDataArray xArray = chartSeriesCollect[i].X;
						for (int cnt = 0; cnt < xArray.Length; cnt++)
						{
							// 1/v undoes itself. A zero value gives infinity rather than an
							// exception.
							xArray[cnt] = 1 / Convert.ToDouble(xArray[cnt]);
						}
					}
				}
				#endregion
				#region Y-Axis
				if (Y.axis_mode == e_AxisMode.NORMAL)
				{

				}
				else if (Y.axis_mode == e_AxisMode.LOG)
				{
					Y.minData = OFFSET * minYData;
					Y.maxData = maxYData;
					double diffData = Y.maxData - Y.minData;
					Y.span = diffData / (10.0);

					for (int i = 0; i < chartSeriesCollect.Count; i++)
					{
						ChartDataArray yArray = chartSeriesCollect[i].Y;
						for (int cnt = 0; cnt < yArray.Length; cnt++)
						{
							yArray[cnt] = (Convert.ToDouble(yArray[cnt])
								- Y.minData) / Y.span;
						}
					}
				}
				else if (Y.axis_mode == e_AxisMode.INVERSE)
				{
					for (int i = 0; i < chartSeriesCollect.Count; i++)
					{
						ChartDataArray yArray = chartSeriesCollect[i].Y;
						for (int cnt = 0; cnt < yArray.Length; cnt++)
						{
							yArray[cnt] = 1 / Convert.ToDouble(yArray[cnt]);
						}
					}
				}
				#endregion
			}
			catch (Exception ex)
			{
				// Any failure is only written to the console, so the arrays may be left partly
				// transformed.
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Switches one axis from its stored mode to cur_AxisMode. It first undoes the stored mode:
		/// LOG is reversed through v × span + minData using the saved values, and INVERSE by
		/// inverting again. Then it applies the new mode and records it.
		/// </summary>
		public void updateDataNormalisation(e_AxisType axis_Type,
			e_AxisMode cur_AxisMode)
		{
			double minYData, maxYData;
			GetAxisRangeData(chartObj, e_AxisType.Y, out minYData, out maxYData);

			double minXData, maxXData;
			GetAxisRangeData(chartObj, e_AxisType.X, out minXData, out maxXData);

			try
			{
				ChartGroup tempObj = chartObj.ChartGroups.Group0;
				#region X-Axis
				e_AxisMode prev_AxisMode;
				ChartDataSeriesCollection chartSeriesCollect = tempObj.ChartData.SeriesList;

				if (axis_Type == e_AxisType.X)
					prev_AxisMode = X.axis_mode;
				else
					prev_AxisMode = Y.axis_mode;
				if (axis_Type == e_AxisType.X)
				{
					if (prev_AxisMode == e_AxisMode.LOG)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray xArray = chartSeriesCollect[i].X;
							for (int cnt = 0; cnt < xArray.Length; cnt++)
							{
								xArray[cnt] = Convert.ToDouble(xArray[cnt])
									* X.span + X.minData;
							}
						}
					}
					else if (prev_AxisMode == e_AxisMode.INVERSE)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray xArray = chartSeriesCollect[i].X;
							for (int cnt = 0; cnt < xArray.Length; cnt++)
							{
								xArray[cnt] = 1 / Convert.ToDouble(xArray[cnt]);
							}
						}
					}
					if (cur_AxisMode == e_AxisMode.LOG)
					{
						// The range is read again after the undo, so minData and span come from
						// the restored values rather than the transformed ones read at the top.
						GetAxisRangeData(chartObj, e_AxisType.X, out minXData, out maxXData);
						X.minData = OFFSET * minXData;
						X.maxData = maxXData;
						double diffData = X.maxData - X.minData;
						X.span = diffData / (10.0);

						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray xArray = chartSeriesCollect[i].X;
							for (int cnt = 0; cnt < xArray.Length; cnt++)
							{
								xArray[cnt] = (Convert.ToDouble(xArray[cnt])
									- X.minData) / X.span;
							}
						}
					}
					else if (cur_AxisMode == e_AxisMode.INVERSE)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray xArray = chartSeriesCollect[i].X;
							for (int cnt = 0; cnt < xArray.Length; cnt++)
							{
								xArray[cnt] = 1 / Convert.ToDouble(xArray[cnt]);
							}
						}
					}
					// The mode is recorded only after both steps finish. An exception skips this
					// line and leaves the stored mode unchanged.
					X.axis_mode = cur_AxisMode;
				}
				#endregion
				#region Y-Axis
				else
				{
					if (prev_AxisMode == e_AxisMode.LOG)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray yArray = chartSeriesCollect[i].Y;
							for (int cnt = 0; cnt < yArray.Length; cnt++)
							{
								yArray[cnt] = Convert.ToDouble(yArray[cnt])
									* Y.span + Y.minData;
							}
						}
					}
					else if (prev_AxisMode == e_AxisMode.INVERSE)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray yArray = chartSeriesCollect[i].Y;
							for (int cnt = 0; cnt < yArray.Length; cnt++)
							{
								yArray[cnt] = 1 / Convert.ToDouble(yArray[cnt]);
							}
						}
					}
					if (cur_AxisMode == e_AxisMode.LOG)
					{
						GetAxisRangeData(chartObj, e_AxisType.Y, out minYData, out maxYData);
						Y.minData = OFFSET * minYData;
						Y.maxData = maxYData;
						double diffData = Y.maxData - Y.minData;
						Y.span = diffData / (10.0);

						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray yArray = chartSeriesCollect[i].Y;
							for (int cnt = 0; cnt < yArray.Length; cnt++)
							{
								yArray[cnt] = (Convert.ToDouble(yArray[cnt])
									- Y.minData) / Y.span;
							}
						}
					}
					else if (cur_AxisMode == e_AxisMode.INVERSE)
					{
						for (int i = 0; i < chartSeriesCollect.Count; i++)
						{
							ChartDataArray yArray = chartSeriesCollect[i].Y;
							for (int cnt = 0; cnt < yArray.Length; cnt++)
							{
								yArray[cnt] = 1 / Convert.ToDouble(yArray[cnt]);
							}
						}
					}
					Y.axis_mode = cur_AxisMode;
				}
				#endregion
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Scans the visible series of group 0 for the smallest and largest value on one axis. With
		/// no visible series, min stays float.MaxValue and max stays float.MinValue.
		/// </summary>
		public static void GetAxisRangeData(C1Chart chartInstance, e_AxisType axisType,
			out double minVal, out double maxVal)
		{
			maxVal = float.MinValue;
			minVal = float.MaxValue;

			ChartDataSeriesCollection seriesList = chartInstance.ChartGroups.Group0.ChartData.SeriesList;
			if (axisType == e_AxisType.Y)
			{
				for (int i = 0; i < seriesList.Count; i++)
				{
					if (!seriesList[i].Label.Equals(hiddenSeriesName))
					{
						if (maxVal < seriesList[i].MaxY)
							maxVal = seriesList[i].MaxY;
						if (minVal > seriesList[i].MinY)
							minVal = seriesList[i].MinY;
					}
				}
			}
			else
			{
				for (int i = 0; i < seriesList.Count; i++)
				{
					if (!seriesList[i].Label.Equals(hiddenSeriesName))
					{
						if (maxVal < seriesList[i].MaxX)
							maxVal = seriesList[i].MaxX;
						if (minVal > seriesList[i].MinX)
							minVal = seriesList[i].MinX;
					}
				}
			}
		}
	}

	/// <summary>
	/// minData and span are written only when LOG mode is applied. They must stay unchanged until
	/// that mode is undone.
	/// </summary>
	public class NormalisedData
	{
		public NormalisedData()
		{
		}
		public double minData;
		public double maxData;
		public double span;
		public e_AxisMode axis_mode;
	}
}
