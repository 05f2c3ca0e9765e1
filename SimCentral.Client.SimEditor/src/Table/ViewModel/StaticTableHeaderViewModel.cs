/*
 * Wraps one table item as a view model whose sequence identity is that item, letting header
 * entries be ordered by the item's sequence.
 */
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    public class StaticTableHeaderViewModel : IxvotoViewModelBase
    {
        public StaticTableHeaderViewModel(ITableItem tableItem)
        {
            TableItem = tableItem;
        }

        public override ISequencible SequenceIdObject => TableItem;

        public ITableItem TableItem { get; }
    }
}
