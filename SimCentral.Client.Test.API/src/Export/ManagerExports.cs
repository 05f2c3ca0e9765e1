using ManagerWrapper;
using System.Threading.Tasks;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class DiagramExport 
    {
            public async Task<object> GetModels(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<Diagram.DiagramManager>().GetModels(input);
            }
            public async Task<object> GetModelTypes(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<Diagram.DiagramManager>().GetModelTypes(input);
            }
            public async Task<object> GetConnectors(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<Diagram.DiagramManager>().GetConnectors(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class ConnectorExport 
    {
            public async Task<object> AddConnector(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().AddConnector(input);
            }
            public async Task<object> RemoveConnector(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().RemoveConnector(input);
            }
            public async Task<object> AddConnectionModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().AddConnectionModel(input);
            }
            public async Task<object> AddSISOConnectionModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().AddSISOConnectionModel(input);
            }
            public async Task<object> GetPortConnectionCount(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().GetPortConnectionCount(input);
            }
            public async Task<object> GetConnectorList(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ConnectorManager>().GetConnectorList(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class CopyPasteExport 
    {
            public async Task<object> Copy(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.CopyPasteManager>().Copy(input);
            }
            public async Task<object> Paste(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.CopyPasteManager>().Paste(input);
            }
            public async Task<object> PasteRecords(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.CopyPasteManager>().PasteRecords(input);
            }
            public async Task<object> CopyRecords(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.CopyPasteManager>().CopyRecords(input);
            }
            public async Task<object> CopyRecordValues(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.CopyPasteManager>().CopyRecordValues(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class FlowsheetExport 
    {
            public async Task<object> AddFlowsheet(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().AddFlowsheet(input);
            }
            public async Task<object> RemoveFlowsheet(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().RemoveFlowsheet(input);
            }
            public async Task<object> RenameFlowsheet(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().RenameFlowsheet(input);
            }
            public async Task<object> RemoveEquation(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().RemoveEquation(input);
            }
            public async Task<object> CreateEquation(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().CreateEquation(input);
            }
            public async Task<object> SetEquationActiveInMode(object input)
            {
                return await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.FlowsheetManager>().SetEquationActiveInMode(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class HelpersExport 
    {
            public async Task<object> GetFolderFullPath(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.HelpersManager>().GetFolderFullPath(input);
            }
            public async Task<object> GetInternalProductVersion(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.HelpersManager>().GetInternalProductVersion(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class LibraryExport 
    {
            public async Task<object> ImportLib(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ImportLib(input);
            }
            public async Task<object> DeleteLib(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().DeleteLib(input);
            }
            public async Task<object> GetLibraries(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().GetLibraries(input);
            }
            public async Task<object> GetLibraryError(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().GetLibraryError(input);
            }
            public async Task<object> LoadModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().LoadModel(input);
            }
            public async Task<object> AddParameter(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().AddParameter(input);
            }
            public async Task<object> AddComponent(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().AddComponent(input);
            }
            public async Task<object> CreateFluid(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().CreateFluid(input);
            }
            public async Task<object> CreateEmptyFluid(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().CreateEmptyFluid(input);
            }
            public async Task<object> RenameFluid(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().RenameFluid(input);
            }
            public async Task<object> GetFluids(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().GetFluids(input);
            }
            public async Task<object> UpdateFluidMethodData(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateFluidMethodData(input);
            }
            public async Task<object> UpdateFluidFromAssay(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateFluidFromAssay(input);
            }
            public async Task<object> UpdateComponentData(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateComponentData(input);
            }
            public async Task<object> UpdateParameter(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateParameter(input);
            }
            public async Task<object> ChangeModelType(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ChangeModelType(input);
            }
            public async Task<object> IsModelError(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().IsModelError(input);
            }
            public async Task<object> UpdatePetroComponent(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdatePetroComponent(input);
            }
            public async Task<object> UpdateBIPParameter(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateBIPParameter(input);
            }
            public async Task<object> UpdateTernaryInteractionParameter(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateTernaryInteractionParameter(input);
            }
            public async Task<object> UpdateQuaternaryInteractionParameter(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateQuaternaryInteractionParameter(input);
            }
            public async Task<object> ProcessBlend(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ProcessBlend(input);
            }
            public async Task<object> ReadTempDependentOverride(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ReadTempDependentOverride(input);
            }
            public async Task<object> ClearTempDependentOverride(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ClearTempDependentOverride(input);
            }
            public async Task<object> UpdateTempDependentOverride(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateTempDependentOverride(input);
            }
    }

    /// <summary>
    /// This class exposes all the manager that are installed in SimCentral.Client.Test.API assembly.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public  class ModelExport 
    {
            public async Task<object> AddModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().AddModel(input);
            }
            public async Task<object> RemoveModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().RemoveModel(input);
            }
            public async Task<object> RenameModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().RenameModel(input);
            }
            public async Task<object> ChangeModelType(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().ChangeModelType(input);
            }
            public async Task<object> ExtendModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().ExtendModel(input);
            }
            public async Task<object> GetModelBadgeStatus(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().GetModelBadgeStatus(input);
            }
            public async Task<object> GetModelErrorMessages(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().GetModelErrorMessages(input);
            }
            public async Task<object> HideModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().HideModel(input);
            }
            public async Task<object> ShowModel(object input)
            {
                return  await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ModelManager>().ShowModel(input);
            }
    }

}
