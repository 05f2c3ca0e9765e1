/*
 * Groups a model with its child models, ports, connectors, parameters and variables, the shape
 * ModelInfo.lists holds, while ModelTypeEntities pairs the model, port, fluid and curve type
 * records.
 */
using System.Collections.Generic;

namespace SimCentral.Scripting.Interface
{
  public class ModelEntities
  {
    public ModelInfo self { get; set; }

    public IList<ModelInfo> model { get; set; }
    public IList<PortInfo> port { get; set; }
    public IList<ConnectorInfo> connector { get; set; }
    public IList<ParameterInfo> parameter { get; set; }
    public IList<VariableInfo> variable { get; set; }
  }

  public class ModelTypeEntities
  {
    public ModelTypeInfo modeltype { get; set; }
    public PortTypeInfo porttype { get; set; }
    public FluidTypeInfo fluidtype { get; set; }
    public CurveTypeInfo curvetype { get; set; }
  }
}
