/*
 * Holds a help document as a UTF-8 byte buffer and exposes it both as text and as bytes. It is
 * exchanged with the server through client data access. Incoming dirty-item messages set the
 * loaded flag and replace the content. Saving sends a unit-of-work message that names the library
 * or model and carries the loaded flag with an empty content string. Equality and hash code depend
 * on the buffer bytes.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SimCentral.Client.DataServices.DataModel
{
   public class Help : SimObject
   {
      private byte[] buffer;

      public Help(ISimObject container, string name, string type) : base(container, name, type)
      {
      }

      /// <summary>
      /// The getter returns null when no buffer is held. The setter needs a non-null string,
      /// because UTF8.GetBytes throws on null.
      /// </summary>
      public string Content { get => buffer == null ? null : Encoding.UTF8.GetString(buffer, 0, buffer.Length); set => ContentBytes = Encoding.UTF8.GetBytes(value); }

      public IEnumerable<byte> ContentBytes
      {
         get => buffer;
         set
         {
            // Only a byte sequence that differs from the current buffer is copied in and raises a
            // Content change. An identical one raises LoadedHelpDocument instead, so a repeated
            // load still notifies listeners.
            if (!RtfZipFormatUtilities.CompareByteArrays(buffer, value))
            {
               // ToArray stores a new array, so later changes to the caller's sequence do not
               // reach the buffer. Null clears it.
               buffer = value?.ToArray();
               OnPropertyChanged(nameof(Content));
            }
            else
            {
               OnPropertyChanged("LoadedHelpDocument");
            }
         }
      }

      public string ModelName { get; set; }

      public string LibraryName { get; set; }

      public string LibraryFullName { get; set; }

      public bool HelpLoaded { get; set; }

      /// <summary>
      /// Sends the current bytes with a unit of work that marks the help as loaded.
      /// </summary>
      public void UpdateOnServer()
      {
         ServerFactory.ClientDataAccess
                      .SaveHelp(LibraryFullName, ModelName, ContentBytes,
                                GenerateUowForLibraryHelpUpdate(true));
      }

      public void LoadFromServer()
      {
         ServerFactory.ClientDataAccess
                      .LoadHelp(LibraryFullName, ModelName);
      }

      public UnitOfWorkMsg GenerateUowForLibraryHelpUpdate(bool helpLoaded)
      {
         // Without a library full name, an empty unit of work is returned.
         if (LibraryFullName.IsNullOrEmpty())
         {
            return new UnitOfWorkMsg();
         }

         // For example, "Sim:Pump" gives namespace "Sim:" and key "Pump". Any other prefix maps to
         // "Lib:", and a name with no colon gives an empty key.
         var sections = LibraryFullName.Split(':');
         var ns = sections[0] == "Sim" ? "Sim:" : "Lib:";
         var item = sections.Length > 1 ? sections[1] : string.Empty;
         // When ModelName is blank, the item is named after the library and typed by the owner's
         // type. Otherwise it uses the model name and the type of the owner's owner.
         var uow = new UnitOfWorkMsg()
         {
            Namespace = ns,
            NameKey = item,
            ItemType = string.IsNullOrWhiteSpace(ModelName) ? Owner.EOType : Owner.Owner.EOType,
            DirtyItems = new[]
            {
               new ItemMsg
               {
                  Name = string.IsNullOrWhiteSpace(ModelName) ? LibraryName : ModelName,
                  ItemType = EOType,
                  Bools = new Dictionary<string, bool>
                  {
                     { nameof(HelpLoaded), helpLoaded}
                  },
                  Strings = new Dictionary<string, string>
                  {
                     {"HelpContent", string.Empty}
                  }
               }
            }
         };
         return uow;
      }

      /// <summary>
      /// Throws InvalidOperationException, so callers must not ask a Help for its owner collection.
      /// </summary>
      public override ISimObjectCollection OwnerCollection => throw new InvalidOperationException();

      public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg) => throw new DoesNotExecuteException();

      public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg) => throw new DoesNotExecuteException();

      /// <summary>
      /// The HelpLoaded key is read directly, so a message without it throws KeyNotFoundException.
      /// </summary>
      public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg) => HelpLoaded = itemMsg.Bools[nameof(HelpLoaded)];

      /// <summary>
      /// The decoded bytes are assigned through ContentBytes, so the change-notification rules
      /// above apply.
      /// </summary>
      public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg) => ContentBytes = RtfZipFormatUtilities.ReadContent(itemMsg.Strings["HelpContent"]);

      /// <summary>
      /// Two helps are equal only when both have content and the bytes match. A help without
      /// content is not equal even to itself.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (!(obj is Help model) || ContentBytes == null || model.ContentBytes == null)
         {
            return false;
         }

         return RtfZipFormatUtilities.CompareByteArrays(ContentBytes.ToArray(), model.ContentBytes.ToArray());
      }
      /// <summary>
      /// Each byte is folded in as h*31+b, starting from 17 and wrapping on overflow. For example,
      /// bytes {1,2} give (17*31+1)*31+2 = 16370. An empty buffer gives 17 and a null buffer gives
      /// 0.
      /// </summary>
      public override int GetHashCode() => buffer?.Aggregate(17, (h, b) => unchecked(h * 31 + b)) ?? 0;

      public override void CleanReferences()
      {
         this.buffer = null;
         this.HelpLoaded = false;
         this.ModelName = null;
         this.LibraryName = null;
      }
   }
}
