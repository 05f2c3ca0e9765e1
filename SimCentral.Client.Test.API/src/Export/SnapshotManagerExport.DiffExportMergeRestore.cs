namespace SimCentral.Client.Test.API.Export {
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;
    
    
    /// <summary>
    /// SnapshotManager export class.
    /// </summary>
    [GeneratedCode("Exporter", "1")]
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object CheckFileMatches(string filePath1, string filePath2) {
            return _manager.CheckFileMatches(filePath1, filePath2);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Diff(int session1, int session2, string configSet, bool isReload, string objectFilter, bool isStreaming) {
            return _manager.Diff(session1, session2, configSet, isReload, objectFilter, isStreaming);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Diff(int session, string configSet, string immediateSnapshot, bool isReload, string objectFilter, bool isStreaming) {
            return _manager.Diff(session, configSet, immediateSnapshot, isReload, objectFilter, isStreaming);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Diff(int session, string configSet, string includeMask, string excludeMask, bool isReload, bool isStreaming) {
            return _manager.Diff(session, configSet, includeMask, excludeMask, isReload, isStreaming);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Export(bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includePortableDataExtract, bool includeMixedAPC, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.Export(includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includePortableDataExtract, includeMixedAPC, includeEquipmentIP, includePlanningOptimization);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object ExportMIMIC(string mimicPath, bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includePortableDataExtract, bool includeMixedAPC, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.ExportMIMIC(mimicPath, includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includePortableDataExtract, includeMixedAPC, includeEquipmentIP, includePlanningOptimization);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object ExportUsingFilePath(string filePath, bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includePortableDataExtract, bool includeMixedAPC, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.ExportUsingFilePath(filePath, includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includePortableDataExtract, includeMixedAPC, includeEquipmentIP, includePlanningOptimization);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Merge(string fromSession, string toSession, string configSet) {
            return _manager.Merge(fromSession, toSession, configSet);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object Restore(bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.Restore(includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includeEquipmentIP, includePlanningOptimization);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object RestoreMIMIC(string mimicPath, bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.RestoreMIMIC(mimicPath, includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includeEquipmentIP, includePlanningOptimization);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object RestoreUsingFilePath(string filePath, bool includeDemandMgmt, bool includeEDNA, bool includeEnergyTransaction, bool includeMaintOverride, bool includeEquipmentIP, bool includePlanningOptimization) {
            return _manager.RestoreUsingFilePath(filePath, includeDemandMgmt, includeEDNA, includeEnergyTransaction, includeMaintOverride, includeEquipmentIP, includePlanningOptimization);
        }
    }
}
