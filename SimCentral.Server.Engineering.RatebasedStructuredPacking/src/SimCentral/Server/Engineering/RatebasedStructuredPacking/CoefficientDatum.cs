namespace SimCentral.Server.Engineering.RatebasedStructuredPacking
{
     /// <summary>
     /// The CoefficientDatum is a value object class that represents the coefficient 
     /// data for the structured packing parameters correlation
     /// </summary>
     public class CoefficientDatum
     {
          /// <summary>
          /// One row per packing Type. Each numeric field is read from the Packing attribute of the
          /// same name.
          /// </summary>
          public string Type;
          public double ap;
          public double Hc;
          public double B;
          public double S;
          public double eps;
          public double theta;
     }
}
