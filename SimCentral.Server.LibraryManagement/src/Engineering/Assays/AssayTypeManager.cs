/*
 * Library manager for assay items. It creates new assays with a default icon and returns null from
 * Duplicate. On update it regenerates assay data when the message carries any supported key, and
 * it revalidates distillation gravities when gravity options or units change. It then appends the
 * assay's regenerated item message to the unit of work. Update, removal and model validation all
 * finish by bumping the revisions of the dependent blend assays, blends and fluid types, and
 * sending those in a separate update.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    public class AssayTypeManager : ILibraryTypeManager
    {
        /// <summary>
        /// Message keys that trigger regeneration of assay data; a match in any of the Doubles,
        /// Ints or Strings dictionaries counts.
        /// </summary>
        private static readonly IReadOnlyList<string> SupportedItemMessages = new List<string>()
            {"DistillationBasisTypes", "LightEndsBasisTypes", "DistillationType", "DistillationTemperatureUom",
            "CutSetTypeStr", "LightEndsFractionType", "DistillationPressure", "GravityAverageValue", "MolecularWeightAverageValue", "LightEndsPercentInAssayValue" };
        public string UserFriendlyName => "Assay";
        public ISimObject Duplicate(ILibrary library, ISimObject source)
        {
            // We do not support copy from one assay to another assay for the time being
            // Use Cut/Paste
            // copies are not self consistent....

            return null;
        }

        public string DefaultName => "Assay";

        public ISimObject Create(ILibrary library, string newName)
        {
            // Passes false as the third constructor argument, while the XML factory passes true.
            AssayType assayType = new AssayType(library, newName, false);

            // The icon is given as XAML Viewbox markup text for a 100 by 100 canvas.
            assayType.SetIcon(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">
<Canvas Width=""100"" Height=""100"">
<Rectangle Width=""100"" Height=""100"" Fill=""#e8e8e8"" />
<Path Data=""M99,1v98H1V1h98M100,0H0v100h100V0h0Z"" Fill=""#FF596A74"" StrokeThickness=""3"" Stroke=""#ff000000"" />
<Path Data=""M91.545,5.348c1.27,0,2.268,1.089,2.177,2.359,0,2.449-.816,7.439-2.812,12.973-1.996,5.534-5.352,11.975-10.705,17.146-6.804,6.622-14.787,8.89-23.043,11.068-.544.181-1.089.272-1.633.454-7.802,1.996-15.876,4.082-24.313,9.435-7.076,4.354-12.156,11.34-15.604,17.962-3.447,6.713-4.899,12.791-4.899,15.241s-.998,2.268-2.268,2.268-2.268-.998-2.268-2.268c0-3.447,1.814-10.342,5.443-17.327,3.629-7.076,9.253-14.787,17.237-19.777,9.072-5.625,17.781-7.893,25.492-9.979.544-.181,1.089-.272,1.724-.454,8.255-2.177,15.15-4.264,21.047-9.979,4.717-4.627,7.711-10.251,9.616-15.422,1.814-5.171,2.449-9.616,2.54-11.612,0-1.27.998-2.177,2.268-2.087"" Fill=""#000000"" StrokeThickness=""2"" Stroke=""#ff000000"" />
</Canvas>
</Viewbox>", true);

            return assayType;
        }

        public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            // Nothing is done to the removed item itself; only its dependents are re-marked, found
            // by the item's key.
            ValidateBlendAssay(item.PrimaryKey);
        }

        public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
        {
            ValidateBlendAssay(libraryItem.PrimaryKey);
        }

        public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            // The cast throws if the item is not an IAssayType.
            var assayType = (IAssayType)item;
            if (CheckForValidAssayItemMessage(itemMsg))
            {
                // D04970
                assayType.GenerateAssayDataBasedOnValidItemMessage();
            }
            //D05054
            if ((itemMsg.Ints != null && itemMsg.Ints.ContainsKey("GravityOptions") || (itemMsg.Strings != null && itemMsg.Strings.ContainsKey("DistillationGravityUom"))))
                ValidateDistillationGravitiesOnGravityOptionsChange(work, assayType);

            // Gravity messages, if any, were appended first, so the assay's own message lands
            // after them at the end of the dirty list.
            AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(assayType));

            // Dependents are sent through their own update rather than through this unit of work.
            ValidateBlendAssay(item.PrimaryKey);
        }

        private static void ValidateDistillationGravitiesOnGravityOptionsChange(UnitOfWorkMsg work, IAssayType assayType)
        {
            // Each gravity is validated before its message is generated, so the message carries
            // the new error state. With no gravities nothing is added.
            foreach (IDistillationGravity distillationGravity in assayType.Gravities)
            {
                distillationGravity.ValidateError();
                AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillationGravity));
            }
        }

        /// <summary>
        /// A new array is built on every call. For example, two existing dirty items become a
        /// three-element array with the new message last, and a null list becomes a one-element
        /// array.
        /// </summary>
        public static void AddDirtyItemMessage(UnitOfWorkMsg work, ItemMsg newItemMessage)
        {
            work.DirtyItems = work.DirtyItems != null ? work.DirtyItems.Concat(new[] { newItemMessage }).ToArray() : new[] { newItemMessage };
        }

        /// <summary>
        /// Gathers related blend assays, blends and fluid types across the libraries. The hash sets
        /// keep each object once, so each revision rises by exactly one. SendUpdate is called even
        /// when all three sets are empty.
        /// </summary>
        public static void ValidateBlendAssay(PrimaryKey cPrimaryKey)
        {
            var dirtySet = new WorkInProgress();

            var blendAssays = new HashSet<IBlendAssay>();
            var blends = new HashSet<IBlend>();
            var fluidTypes = new HashSet<IFluidType>();
            LibManager.GatherBlendsAssaysForValidationInLibraries(cPrimaryKey, blendAssays, blends, fluidTypes);

            foreach (var blendAssayToValidate in blendAssays)
            {
                blendAssayToValidate.Revision++;
                dirtySet.AddDirtyItem(blendAssayToValidate);
            }
            foreach (var blend in blends)
            {
                blend.Revision++;
                dirtySet.AddDirtyItem(blend);
            }
            foreach (var fluidType in fluidTypes)
            {
                fluidType.Revision++;
                dirtySet.AddDirtyItem(fluidType);
            }
            SimObject.SessionService.SendUpdate(dirtySet);
        }

        /// <summary>
        /// Checks Doubles, then Ints, then Strings, skipping any that are null. It returns true at
        /// the first dictionary holding any supported key; for example, an Ints entry
        /// "CutSetTypeStr" returns true without Strings being read.
        /// </summary>
        private bool CheckForValidAssayItemMessage(ItemMsg itemMsg)
        {
            if (itemMsg.Doubles == null || !SupportedItemMessages.Any(i => itemMsg.Doubles.ContainsKey(i)))
            {
                if (itemMsg.Ints == null || !SupportedItemMessages.Any(i => itemMsg.Ints.ContainsKey(i)))
                {
                    return itemMsg.Strings != null && SupportedItemMessages.Any(i => itemMsg.Strings.ContainsKey(i));
                }
            }
            return true;
        }

        /// <summary>
        /// Reference propagation makes no change for assays.
        /// </summary>
        public void UpdateReference(ILibrary library, ISimObject child, SimulationReferenceSupport.PropagationReason reason)
        {
        }
    }
}
