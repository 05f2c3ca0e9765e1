/*
 * Registers a new or copied row of the assay's temperature, gravity or molecular weight table,
 * after settling the row's sequence number.
 */
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    public partial class AssayType
    {
        // A row joins its table and the assay's children; a new row is numbered after the last.
        private void AddDistillationTemperatureToCollection(IDistillationTemperature distillationTemperature)
        {
            // The number comes from the largest SequenceId already in the table, so rows numbered
            // 1, 2 and 5 give the next row 6, and gaps left by removed rows are not refilled.
            UpdateDistillationTemperatureSequenceId(distillationTemperature);
            distillationTemperatures.Add(distillationTemperature.Name, distillationTemperature);
            children.Add(distillationTemperature.Name, distillationTemperature);
        }

        private void AddDistillationGravityToCollection(IDistillationGravity distillationGravity)
        {
            UpdateDistillationGravitySequenceId(distillationGravity);
            distillationGravities.Add(distillationGravity.Name, distillationGravity);
            children.Add(distillationGravity.Name, distillationGravity);
        }

        private void AddDistillationMoleculaeWeightToCollection(IDistillationMolecularWeight distillationMolecularWeight)
        {
            UpdateDistillationMolecularWeightSequenceId(distillationMolecularWeight);
            // Each table keys its rows by name, and the same name is the key in the shared
            // children list.
            distillationMolecularWeights.Add(distillationMolecularWeight.Name, distillationMolecularWeight);
            children.Add(distillationMolecularWeight.Name, distillationMolecularWeight);
        }
    }
}
