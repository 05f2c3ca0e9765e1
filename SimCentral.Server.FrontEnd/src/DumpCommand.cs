/*
 * Turns session events into XML elements and appends them to a diagnostic file. Each public method
 * builds one element whose local name is the event name, all in the same fixed XML namespace. Each
 * element carries the session's hex tag as its Client attribute, and most also carry a UTC Time
 * and a Key attribute, before being handed to DumpMsg. Unit-of-work messages go through
 * DumpUnitOfWork, which nests one DumpItemMsg element per item. DumpMsg writes only when dirExists
 * is set, and calls to the public methods are dropped from builds without the DEBUG symbol.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Shared;

using Ixvoto.Utilities;

namespace SimCentral.Server.FrontEnd
	{
	/// <summary>
	/// Debugging helper that writes session activity as XML elements to a diagnostic file.
	/// The public methods only run in DEBUG builds, and nothing is written unless the diagnostic folder exists.
	/// </summary>
	public class DumpCommand
		{		
		/// <summary>
		/// Hex tag that identifies the owning session in every element's Client attribute; it is
		/// built once from the session's hash code.
		/// </summary>
		private readonly string session;
		/// <summary>
		/// Gate for DumpMsg: while this is false, every element is discarded without touching the
		/// file system.
		/// </summary>
		private readonly bool dirExists;
		/// <summary>
		/// Path that DumpMsg appends to; it is read only once dirExists is true.
		/// </summary>
		private readonly string fileName;

		public DumpCommand(SimSession session)
			{
			int hash = session.GetHashCode();
			// X8 always gives eight uppercase hex digits, so a hash of 255 becomes "0x000000FF"
			// and a negative hash such as -1 becomes "0xFFFFFFFF" through its two's-complement
			// bits.
			this.session = "0x" + hash.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
			this.fileName = string.Empty;
			this.dirExists = false;
			}

		/// <summary>
		/// Logs a fetch addressed by primary key; only the namespace and the key text are known
		/// here, so no handles are resolved.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void FetchUnitOfWork(string primaryKey)
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "FetchUnitOfWork";
			XAttribute clientAttr = new XAttribute("Client", session);
			XAttribute timeAttr = new XAttribute("Time", DateTime.Now.ToUniversalTime());
			PrimaryKey primaryKeyFrom = new PrimaryKey(primaryKey);
			// The handle slots are written as fixed zeros, so the Key reads as the namespace, then
			// "[0000,0000]", then the key's own text.
			XAttribute keyAttr = new XAttribute("Key", StringUtilities.FormatWith("{0}[0000,0000] {1}", ((NamespaceKey)primaryKeyFrom).Namespace, primaryKeyFrom));
			XElement GTEST = new XElement(GNAME, clientAttr, timeAttr, keyAttr);
			DumpMsg(GTEST);
			}

		/// <summary>
		/// Logs a fetch addressed by namespace and two handles. The handles are resolved into a
		/// HandleKey through the ISimulationManager from DependencyContainer, so the Key shows the
		/// resolved top and object handles plus the name key rather than the raw arguments.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void FetchUnitOfWork(string space, long handle1, long handle2)
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "FetchUnitOfWork";
			XAttribute clientAttr = new XAttribute("Client", session);
			XAttribute timeAttr = new XAttribute("Time", DateTime.Now.ToUniversalTime());
			HandleKey key = DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).GetNewHandleKey(space, handle1, handle2);
			// X4 pads to at least four uppercase hex digits but never truncates: 255 gives "00FF"
			// and 70000 gives "11170".
			string keyHandle1 = key.TopHandle.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			string keyHandle2 = key.Handle.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			XAttribute keyAttr = new XAttribute("Key", StringUtilities.FormatWith("{0}[{1},{2}] {3}", ((NamespaceKey)key).Namespace, keyHandle1, keyHandle2, key.NameKey));
			XElement GTEST = new XElement(GNAME, clientAttr, timeAttr, keyAttr);
			DumpMsg(GTEST);
			}

		/// <summary>
		/// Logs a release by primary key; unlike the fetch overload, it does not build a PrimaryKey
		/// and splits the text itself.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void ReleaseUnitOfWork(string primaryKey)
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "ReleaseUnitOfWork";
			XAttribute clientAttr = new XAttribute("Client", session);
			XAttribute timeAttr = new XAttribute("Time", DateTime.Now.ToUniversalTime());
			// The namespace is the text before the first colon, so "Lib:Pump" gives "Lib", a key
			// with no colon is used whole, and a null key gives an empty namespace.
			string strNamespace = primaryKey != null ? primaryKey.Split(new[] { ':' }).FirstOrDefault() : string.Empty;
			XAttribute keyAttr = new XAttribute("Key", StringUtilities.FormatWith("{0}[0000,0000] {1}", strNamespace, primaryKey));
			XElement GTEST = new XElement(GNAME, clientAttr, timeAttr, keyAttr);
			DumpMsg(GTEST);
			}

		/// <summary>
		/// Logs a release by namespace and handles. The raw handles are formatted directly, with no
		/// lookup and no name key, so space Lib with handles 1 and 2 gives "Lib[0001,0002]".
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void ReleaseUnitOfWork(string space, long handle1, long handle2)
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "ReleaseUnitOfWork";
			XAttribute clientAttr = new XAttribute("Client", session);
			XAttribute timeAttr = new XAttribute("Time", DateTime.Now.ToUniversalTime());
			string keyHandle1 = handle1.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			string keyHandle2 = handle2.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			XAttribute keyAttr = new XAttribute("Key", StringUtilities.FormatWith("{0}[{1},{2}]", space, keyHandle1, keyHandle2));
			XElement GTEST = new XElement(GNAME, clientAttr, timeAttr, keyAttr);
			DumpMsg(GTEST);
			}

		/// <summary>
		/// Logs an incoming unit-of-work update together with the full contents of every item.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void UpdateUnitOfWork(UnitOfWorkMsg work)
			{
			try
				{
				this.DumpUnitOfWork("UpdateUnitOfWork", work);
				}
			catch (Exception ex)
				{
				// A failure while building the dump, such as a null work message, is printed to
				// the console and swallowed, so the dump does not throw into the caller.
				Console.WriteLine("Crash on {0}", ex);
				}
			}

		/// <summary>
		/// Connect and Disconnect carry only the Client attribute, with no Time and no Key.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void Connect()
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "Connect";
			XAttribute clientAttr = new XAttribute("Client", session);
			XElement GTEST = new XElement(GNAME, clientAttr);
			DumpMsg(GTEST);
			}

		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void Disconnect()
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + "Disconnect";
			XAttribute clientAttr = new XAttribute("Client", session);
			XElement GTEST = new XElement(GNAME, clientAttr);
			DumpMsg(GTEST);
			}

		/// <summary>
		/// Writes the same dump as UpdateUnitOfWork under the CheckCallbackMsg name, with the same
		/// exception handling.
		/// </summary>
		[ExcludeFromCodeCoverage] // EXCLUDEFROMCODECOVERAGE I don't know how to unit test Conditional("DEBUG") methods
		[Conditional("DEBUG")]
		public void CheckCallbackMsg(UnitOfWorkMsg work)
			{
			try
				{
				this.DumpUnitOfWork("CheckCallbackMsg", work);
				}
			catch (Exception ex)
				{
				Console.WriteLine("Crash on {0}", ex);
				}
			}

		/// <summary>
		/// Builds the element for a unit-of-work message under the given name. The Key is formatted
		/// from TopObjectId, ObjectId and NameKey in the same way as the handle overloads, followed
		/// by an ItemType child and one container per item list.
		/// </summary>
		private void DumpUnitOfWork(string method, UnitOfWorkMsg work)
			{
			XName GNAME = (XNamespace)"http://www.w3.org/XML/1998/namespace" + method;
			XAttribute clientAttr = new XAttribute("Client", this.session);
			XAttribute timeAttr = new XAttribute("Time", DateTime.Now.ToUniversalTime());
			string strHandle1 = work.TopObjectId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			string strHandle2 = work.ObjectId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			XAttribute keyAttr = new XAttribute("Key", StringUtilities.FormatWith("{0}[{1},{2}] {3}", work.Namespace, strHandle1, strHandle2, work.NameKey));
			XElement GTEST = new XElement(GNAME, clientAttr, timeAttr, keyAttr);
			XElement itemType = new XElement("ItemType", work.ItemType);
			GTEST.Add(itemType);
			// A null list adds no container, while an empty list adds an empty one, so the dump
			// tells absent lists from empty ones; containers always follow the order Clean, New,
			// Dirty, Removed.
			if (work.CleanItems != null)
				{
				XElement itemMsgs = new XElement("CleanItems");
				foreach (XElement itemMsg in work.CleanItems.Select(DumpItemMsg))
					{
					itemMsgs.Add(itemMsg);
					}
				GTEST.Add(itemMsgs);
				}

			if (work.NewItems != null)
				{
				XElement itemMsgs = new XElement("NewItems");
				foreach (XElement itemMsg in work.NewItems.Select(DumpItemMsg))
					{
					itemMsgs.Add(itemMsg);
					}
				GTEST.Add(itemMsgs);
				}

			if (work.DirtyItems != null)
				{
				XElement itemMsgs = new XElement("DirtyItems");
				foreach (XElement itemMsg in work.DirtyItems.Select(DumpItemMsg))
					{
					itemMsgs.Add(itemMsg);
					}
				GTEST.Add(itemMsgs);
				}

			if (work.RemovedItems != null)
				{
				XElement itemMsgs = new XElement("RemovedItems");
				foreach (XElement itemMsg in work.RemovedItems.Select(DumpItemMsg))
					{
					itemMsgs.Add(itemMsg);
					}
				GTEST.Add(itemMsgs);
				}

			this.DumpMsg(GTEST);
			}

		/// <summary>
		/// Converts one item into an ItemMsg element: a Handle attribute, an optional Name,
		/// ItemType and ModelType, then a container for each non-null value dictionary. Each
		/// container holds one child per entry, with the key as that child's Name attribute.
		/// </summary>
		private static XElement DumpItemMsg(ItemMsg item)
			{
			XElement itemMsg = new XElement("ItemMsg");
			
			// Handle is "0x" plus at least four hex digits, so an ObjectId of 26 gives "0x001A".
			string strHandle = "0x" + item.ObjectId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
			XAttribute handle = new XAttribute("Handle", strHandle);
			itemMsg.Add(handle);
			
			if (item.Name != null)
				{
				XAttribute name = new XAttribute("Name", item.Name);
				itemMsg.Add(name);
				}

			if (item.ItemType != null)
				{
				XElement bools = new XElement("ItemType", item.ItemType);
				itemMsg.Add(bools);
				}
			if (item.ModelType != null)
				{
				XElement bools = new XElement("ModelType", item.ModelType);
				itemMsg.Add(bools);
				}

			if (item.Bools != null)
				{
				XElement bools = new XElement("Bools");
				foreach (KeyValuePair<string, bool> boolPair in item.Bools)
					{
					XAttribute name = new XAttribute("Name", boolPair.Key);
					// LINQ to XML writes the value in XML form, so true appears as "true" whatever
					// the current culture.
					XElement itemType = new XElement("Bool", name, boolPair.Value);
					bools.Add(itemType);
					}
				itemMsg.Add(bools);
				}

			if (item.Ints != null)
				{
				XElement ints = new XElement("Ints");
				foreach (KeyValuePair<string, int> intPair in item.Ints)
					{
					XAttribute name = new XAttribute("Name", intPair.Key);
					XElement itemType = new XElement("Int", name, intPair.Value);
					ints.Add(itemType);
					}
				itemMsg.Add(ints);
				}

			if (item.Doubles != null)
				{
				XElement doubles = new XElement("Doubles");
				foreach (KeyValuePair<string, double> doublePair in item.Doubles)
					{
					XAttribute name = new XAttribute("Name", doublePair.Key);
					XElement itemType = new XElement("Double", name, doublePair.Value);
					doubles.Add(itemType);
					}
				itemMsg.Add(doubles);
				}

			if (item.Strings != null)
				{
				XElement strings = new XElement("Strings");
				foreach (KeyValuePair<string, string> stringPair in item.Strings)
					{
					XAttribute name = new XAttribute("Name", stringPair.Key);
					XElement itemType = new XElement("String", name, stringPair.Value);
					strings.Add(itemType);
					}
				itemMsg.Add(strings);
				}

			return itemMsg;
			}

		private void DumpMsg(XElement element)
			{
			if (!this.dirExists)
				{
				return;
				}
			// This text is always added, making the file longer over time
			// if it is not deleted.
			using (StreamWriter sw = File.AppendText(this.fileName))
				{
				// File.AppendText creates the file if it is absent, and the writer is closed after
				// each message, so each element lands whole, followed by a blank separator line.
				sw.WriteLine(element);
				sw.WriteLine();
				}
			}
		}
	}
