namespace SimCentral.Server.Repository
{
   using System.Xml.Linq;

   using Ixvoto.Utilities;
   using Ixvoto.Utilities.Utilities;

   using SimCentral.Server.Repository.Interfaces;
   using Ixvoto.Utilities.Tasks;

   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using System.IO;
   using System.Linq;
   using System.Threading.Tasks;

   /// <summary>Repository for managing the lifecycle of libraries</summary>
   /// <remarks>
   /// This is an implementation of IRepository where the server data that is being managed is assumed to have a 
   /// lifecycle that mirrors that of the simulation object,eg  the lifecycle is managed by the repository w.r.t
   /// some interaction with the simulation service.
   /// </remarks>
   [Export(typeof(ILibraryRepository))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class LibraryRepository : ILibraryRepository
   {
      /// <summary>
      /// Every load and save in this class goes through this injected store; only
      /// LoadFromFileSystem and Load(Stream) bypass it.
      /// </summary>
      private readonly ISimCentralFileIO dataFileIo;

      /// <summary>Construct based on ISimCentralFileIO for abstracted data retrieval</summary>
      [ImportingConstructor]
      public LibraryRepository([Import("LibRepositoryIo")] ISimCentralFileIO fileIo)
      {
         // The guard makes composition fail at construction rather than on the first load or save.
         if (fileIo == null)
         {
            throw new ArgumentNullException("fileIo");
         }

         this.dataFileIo = fileIo;
      }

      /// <summary>Gets and sets the task source signalling whether bin files have been created</summary>
      public TaskCompletionSource<bool> IsBinFilesCreated { get; private set; }

      /// <summary>
      /// Convert the libraries to use the 'bin' storage
      /// </summary>
      public void ConvertRequired()
      {
         // A fresh source is created on each call, so anyone awaiting an earlier source's Task
         // will not see results signalled on this one.
         this.IsBinFilesCreated = new TaskCompletionSource<bool>();
      }

      /// <summary>Save an entity from an XML document instance</summary>
      /// <param name="doc">XML document containing an entity</param>
      /// <param name="stream">stream containing the data to save</param>
      public void Save(XDocument doc, Stream stream)
      {
         // BaseUri is only populated when the document was loaded with base URI information;
         // otherwise it is empty and the save target is empty too.
         string fileName = doc.Document.BaseUri;
         // The async save is run on the thread pool and waited on synchronously, with 600000 ms
         // (ten minutes) as the timeout argument.
         TaskHelper.WaitInfinite(
            Task.Run(async () => { await dataFileIo.SaveAsync(fileName, stream, null); }),
            600000);
      }

      /// <summary>Save a library to the data store</summary>
      /// <remarks>This overload by-passes the client side library editing logic.</remarks>
      public void Save(XDocument doc, string filePath)
      {
         // The whole document is serialised to a string with SaveOptions.None, so indentation is
         // kept, and passed in place of a stream.
         TaskHelper.WaitInfinite(
            Task.Run(async () => { await dataFileIo.SaveAsync(filePath, null, doc.ToXmlString(SaveOptions.None)); }),
            600000);
      }

      /// <summary>Retrieve an XDocument that contains the requested library</summary>
      public XDocument Load(string filePath)
      {
         // Blocking on Result wraps any store failure in an AggregateException rather than the
         // original exception.
         using (var stream = this.dataFileIo.LoadAsStreamAsync(filePath).Result)
         {
            return XDocument.Load(stream);
         }
      }

      /// <summary>Retrieve as a byte array, used by the snapshot capture code</summary>
      public byte[] LoadAsBytes(string filePath)
      {
         return this.dataFileIo.LoadAsBytesAsync(filePath).Result;
      }

      /// <summary>Load a library from the File System by full path</summary>
      public XDocument LoadFromFileSystem(string filePath)
      {
         // This reads straight from disk by path and does not go through the injected file store.
         return XDocument.Load(filePath);
      }
      
      /// <summary>
      /// This is required for loading a stream 
      /// </summary>
      /// <param name="stream">Filestream</param>
      /// <returns>returns XML Dcoument with the file stream</returns>
      public XDocument Load(Stream stream)
      {
         return XDocument.Load(stream);
      }

      /// <summary>Whether the data store holds the library file</summary>
      public bool Exist(string filePath)
      {
         return this.dataFileIo.ExistsAsync(filePath).Result;
      }

      /// <summary>Remove the library file from the data store</summary>
      public void Delete(string filePath)
      {
         TaskHelper.WaitInfinite(this.dataFileIo.DeleteAsync(filePath), 600000);
      }

      /// <summary>The names, without extension, of the library files in the data store</summary>
      public IEnumerable<string> GetLibraryNames()
      {
         return this.dataFileIo.ListAsync("*.libx").Result.Select(Path.GetFileNameWithoutExtension);
      }
   }
}
