namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// FlipX and FlipY each use -1 for flipped and 1 for not flipped, so they can be multiplied
    /// into a scale transform.
    /// </summary>
    public interface IFlippable
    {
        /// <summary>
        /// 可水平翻转的对象返回 -1 表明翻转状态，1 表示没翻转
        /// </summary>
        int FlipX { get; set; }
        /// <summary>
        /// 可垂直翻转的对象返回 -1 表明翻转状态，1 表示没翻转
        /// </summary>
        int FlipY { get; set; }
    }
}
