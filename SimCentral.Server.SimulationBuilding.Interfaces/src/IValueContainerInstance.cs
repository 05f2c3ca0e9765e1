namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// An interface which provides the routines, methods, properties which do away with the unit conversion.
    /// </summary>
    public interface IValueContainerInstance
    {
    	/// <summary>
    	/// Shows values in different units; InternalUnit is fixed, while DefaultUnit and
    	/// DisplayUnits can be set.
    	/// </summary>
    	bool GetIsScalar();

    	/// <summary>
    	/// elementName names an array element, such as a component, on a value that is not scalar.
    	/// </summary>
    	bool IsElementAvailable(string elementName);

    	string InternalUnit { get; }

    	string DefaultUnit { get; set; }

    	string DisplayUnits { get; set; }
    }
}
