namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Where a ternary phase diagram is calculated, numbered as the server's (the editor sends the int, the server
    /// sends its number back): BubblePoint is its BubblePointT (at the bubble point for the given pressure); its 0 is
    /// its default, at the given temperature (ConstantT), which the editor does not offer.
    /// </summary>
    public enum TernaryCalculateAt
    {
        BubblePoint = 1,
        DewPoint
    }
}
