namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A visitor over sim objects; <see cref="SimObject.Accept"/> hands each object to it.
    /// </summary>
    public interface ISimObjectBaseVisitor
    {
        void VisitSimObject(ISimObject simObject);
    }
}
