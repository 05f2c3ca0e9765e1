/*
 * Claims drags of assay-type and cut-set-type items so the diagram shows them as not droppable,
 * and never accepts a drop. It needs no manager, so With ignores its argument and returns the same
 * instance.
 */
using System.Windows;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Collections;
using System.Collections.Generic;

using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AssayTypeChangeHandler : IDragDropHandler
    {
        public IDragDropHandler With(IDragDropManager context)
        {
            return this;
        }

        public int Order
        {
            get
            {
                return 101;
            }
        }

        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, 
                            Syncfusion.UI.Xaml.Diagram.INode dragItemSource, System.Collections.Generic.IEnumerable<System.ComponentModel.INotifyPropertyChanged> dragItemTarget, 
                            ref DragDropEffects effects)
        {
            // Returning true with effects set to None ends the drag here with a no-drop effect.
            // Every other item type returns false and leaves effects untouched.
            if (itemType == "AssayType" || itemType == "CutSetType")
            {
                effects = DragDropEffects.None;
                return true;
            }
            return false;
        }

        public bool DoDrop(string itemType, IDataObject dataObject, System.Collections.Generic.IEnumerable<System.ComponentModel.INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            // Always false: this handler never completes a drop, even for the item types it claims
            // during DragOver.
            return false;
        }

        public void PreDrag()
        {
        }
    }
}
