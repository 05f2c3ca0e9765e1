using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
	/// <summary>
	/// A CurveTypeCurveSet represents the sizing parameter sets for a generalized curve type.
	/// </summary>
	public class CurveTypeCurveSet : SimObject, ICurveTypeCurveSet
	{
		/// <summary>
		/// Parameter values are keyed by name; setting an existing key replaces its value rather
		/// than adding a duplicate.
		/// </summary>
		private readonly Dictionary<string, double> parameterDictionary = new Dictionary<string, double>();

		#region Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="owner">Owner of this curve set.</param>
		/// <param name="name">Name for this curve set.</param>
		public CurveTypeCurveSet(ISimObject owner, string name)
			: base(owner, name, ItemTypes.CurveSet)
		{
		}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="owner">Owner of this curve set.</param>
		/// <param name="name">Name for this curve set.</param>
		/// <param name="source">The curve set to be copied.</param>
		public CurveTypeCurveSet(ISimObject owner, string name, ICurveTypeCurveSet source)
			: base(owner, name, ItemTypes.CurveSet)
		{
			// The copy takes the values into its own dictionary, so later edits to either set do
			// not affect the other.
			foreach (KeyValuePair<string, double> pair in source.Parameters)
			{
				this.parameterDictionary[pair.Key] = pair.Value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets a reference to parameters of this curve set
		/// </summary>
		public IReadOnlyDictionary<string, double> Parameters
		{
			get { return parameterDictionary; }
		}

		/// <summary>
		/// Sets the key to a given value.  If the key exists, then the value is replaced.
		/// </summary>
		/// <param name="key">The new or existing key.</param>
		/// <param name="value">The new value for the key.</param>
		public void SetParameters(string key, double value)
		{
			this.parameterDictionary[key] = value;
		}

		/// <summary>
		/// Remove a key from the Dictionary
		/// </summary>
		/// <param name="key">The key.</param>
		public void RemoveParameter(string key)
		{
			this.parameterDictionary.Remove(key);
		}

		/// <summary>
		/// Create a new SimObject by copying this one.
		/// </summary>
		/// <param name="parent">Parent SimObject.</param>
		/// <param name="newName">Name for new SimObject.</param>
		/// <returns>The copy of this SimObject.</returns>
		public override ISimObject CopyItem(ISimObject parent, string newName)
		{
			return new CurveTypeCurveSet(parent, newName, this);
		}

		/// <summary>
		/// Create a new curve set from the XML element.
		/// </summary>
		/// <param name="curveType">Parent of new curve set.</param>
		/// <param name="element">XML element to read from.</param>
		/// <returns>New curve set, or null if there is no parent.</returns>
		public static CurveTypeCurveSet CreateFromXml(ICurveType curveType, XElement element)
		{
			// Elements are read in this schema namespace; names in any other namespace are not
			// found and read as null.
			XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			string curveTypeName = (string)element.Element(ns + "Name");
			CurveTypeCurveSet converter = null;

			// Without a parent curve no set is built and null is returned, so callers must check
			// the result.
			if (curveType != null)
			{
				converter = new CurveTypeCurveSet(curveType, curveTypeName);
				// The set is created before loading so the visitor fills in the parameters of an
				// object already owned by the curve.
				LoadFromXmlVisitor.LoadFrom(converter, element);
			}

			return converter;
		}

		/// <summary>
		/// Applies a Visitor to this object
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public override void Accept(ISimObjectBaseVisitor visitor)
		{
			base.Accept(visitor);

			VisitCurveTypeCurveSet((object)visitor as ILmSimObjectVisitor);
		}

		/// <summary>
		/// Applies a Visitor to this object
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public void VisitCurveTypeCurveSet(ILmSimObjectVisitor visitor)
		{
			visitor.VisitCurveTypeCurveSet(this);
		}

		#endregion
	}
}
