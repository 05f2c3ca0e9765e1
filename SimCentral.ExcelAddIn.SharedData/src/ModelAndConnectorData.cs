namespace SimCentral.ExcelAddIn.SharedData {
    /// <summary>
    /// captures the model name and name of the connector
    /// </summary>
    public class ModelAndConnectorData {
        public string ModelType { get; }

        public string ModelName { get; }

        public ModelAndConnectorData(string modelType, string modelName) {
            ModelType = modelType;
            ModelName = GetModelName(modelName);
        }

        /// <summary>
        /// Keeps only the text after the last dot, so "A.B.C" becomes "C". With no dot, LastIndexOf
        /// gives -1 and the whole name is kept. A null name throws.
        /// </summary>
        private static string GetModelName(string modelname) {
            return modelname.Substring(modelname.LastIndexOf('.') + 1);
        }
    }
}
