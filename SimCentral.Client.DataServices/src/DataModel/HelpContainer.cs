/*
 * Wraps a sim object that itself implements IHelpContainer and creates or updates that object's
 * Help on its behalf. The Help is read from and stored on the wrapped object, so the wrapper keeps
 * no help state of its own.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Client.DataServices.DataModel
{
   public class HelpContainer : IHelpContainer
   {
      private readonly ISimObject container;

      public HelpContainer(ISimObject container)
      {
         AssertUtilities.IsKindOf(container, typeof(IHelpContainer));
         this.container = container;
      }

      public IHelpContainer HelpObjectContainer => container as IHelpContainer;
      /// <summary>
      /// Creates the Help on first use, named and typed after the container, then replaces its
      /// content. It always returns true.
      /// </summary>
      public bool LoadHelpObject(IEnumerable<byte> content)
      {
         if (HelpInstance == null)
         {
            HelpInstance = new Help(container, Name, HelpContainerType);
         }

         HelpInstance.ContentBytes = content?.ToArray();
         return true;
      }

      public string Name => container.Name;

      public string HelpContainerType => container.EOType;

      public Help HelpInstance
      {
         get => HelpObjectContainer.HelpInstance;
         set => HelpObjectContainer.HelpInstance = value;
      }

      public void ProcessDirtyItemsForHelp(ItemMsg item)
      {
         // Messages without a HelpLoaded flag are ignored. Otherwise the Help must already exist,
         // the flag is applied before the content, and the message's strings must also hold
         // HelpContent.
         if (item.Bools == null || !item.Bools.ContainsKey(nameof(Help.HelpLoaded)))
         {
            return;
         }

         AssertUtilities.IsNotNull(HelpInstance);
         HelpInstance.ProcessDirtyItemMsgBooleans(item);
         HelpInstance.ProcessDirtyItemMsgStrings(item);
      }
   }
}
