namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Fill and border settings stored as strings, the form in which they are exchanged with the
    /// server.
    /// </summary>
    public interface IGraphicalStyle
    {
        /// <summary>
        /// 获取或设置模型（如单元设备）的背景色
        /// </summary>
        string ModelFillColor { get; set; }

        /// <summary>
        /// 获取或设置模型（如单元设备）的边框颜色
        /// </summary>
        string ModelBorderColor { get; set; }

        /// <summary>
        /// 获取或设置模型（如单元设备）的边框大小
        /// </summary>
        string ModelBorderSize { get; set; }

        /// <summary>
        /// 获取或设置模型（如单元设备）的边框样式
        /// </summary>
        string ModelBorderlineStyle { get; set; }
    }
}
