using System;
using System.Globalization;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Interfaces.Print;
using SimCentral.Client.IDataAndIBrowse.Wrapper;

namespace SimCentral.Client.DataServices.DataModel.Print
{
   /// <summary>
   /// Default print info implementation.
   /// </summary>
   public class PrintInfo : SimObject, IPrintInfo
   {
      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="PrintInfo"/> class.
      /// </summary>
      /// <param name="owner">Used as a property.</param>
      /// <param name="objectId">Used as a property.</param>
      public PrintInfo(ISimObject owner, long objectId) :
         base(owner, Convert.ToString(objectId, CultureInfo.InvariantCulture), "PrintInfo") { }

      #endregion

      #region Properties

      /// <summary>
      /// The object that collection belongs to.
      /// </summary>
      public override ISimObjectCollection OwnerCollection { get; }

      /// <summary>
      /// Gets or sets the page size.
      /// </summary>
      [MarshalKey]
      public string PageSize
      {
         // The value is null until it is set or populated from the data tier.
         get => pageSize;
         // SetProperty stores the value through the SimObject base; the same pattern is used for
         // every property below.
         set => SetProperty(ref pageSize, value);
      }

      private string pageSize;

      /// <summary>
      /// Gets or sets the page scale.
      /// </summary>
      [MarshalKey]
      public double PageScale
      {
         // Defaults to zero until it is set or populated.
         get => pageScale;
         set => SetProperty(ref pageScale, value);
      }

      private double pageScale;

      /// <summary>
      /// Gets or sets the page ratio.
      /// </summary>
      [MarshalKey]
      public double PageRatio
      {
         // Defaults to zero until it is set or populated.
         get => pageRatio;
         set => SetProperty(ref pageRatio, value);
      }

      private double pageRatio;

      /// <summary>
      /// Gets or sets a value indicating whether the orientation is landscape.
      /// </summary>
      [MarshalKey]
      public bool IsLandscapeOrientation
      {
         // False, meaning not landscape, until it is set or populated.
         get => isLandscapeOrientation;
         set => SetProperty(ref isLandscapeOrientation, value);
      }

      private bool isLandscapeOrientation;

      /// <summary>
      /// Gets or sets a value indicating whether the page break is true.
      /// </summary>
      [MarshalKey]
      public bool ShowPageBreak
      {
         // The property name differs from the field name; marshalling uses the property, so
         // renaming the field is harmless.
         get => pageBreak;
         set => SetProperty(ref pageBreak, value);
      }

      private bool pageBreak;

      /// <summary>
      /// Gets or sets a value indicating whether the the print is single page is true.
      /// </summary>
      [MarshalKey]
      public bool IsSinglePage
      {
         // False until it is set or populated from the data tier.
         get => isSinglePage;
         set => SetProperty(ref isSinglePage, value);
      }

      private bool isSinglePage;

      #endregion
   }
}
