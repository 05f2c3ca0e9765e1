/*
 * Exposes the library's localized message strings as static properties over the embedded
 * StringResources resource set. One ResourceManager is created on first use and shared by every
 * property. Each property passes its own name as the lookup key, so its value is read again for
 * the current UI culture on every access and is never cached here. No call order is required.
 */
namespace SimCentral.Server.LibraryManagement.Resources
{
    /// <summary>
    /// The library's messages (StringResources.resx), looked up in the current UI culture.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// Backing field for the shared manager; it stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceManager;

        /// <summary>
        /// Built on first access with ??= and then reused by every property. The base name must
        /// equal the manifest name of the compiled .resx, which is the root namespace plus folder
        /// plus file name. If it does not match, GetString throws MissingManifestResourceException
        /// instead of returning null.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceManager ??= new global::System.Resources.ResourceManager("SimCentral.Server.LibraryManagement.Resources.StringResources", typeof(StringResources).Assembly);

        /// <summary>
        /// The key is nameof the property, so renaming a property also changes the key it looks up,
        /// and the .resx entry must be renamed with it. GetString uses CurrentUICulture and falls
        /// back to the neutral resources. A key that is missing everywhere yields null.
        /// </summary>
        public static string SyntaxError => ResourceManager.GetString(nameof(SyntaxError));

        /// <summary>
        /// Because each read makes a fresh lookup, changing CultureInfo.CurrentUICulture on a
        /// thread changes what later reads of any property return on that thread.
        /// </summary>
        public static string InvalidConditionExpression => ResourceManager.GetString(nameof(InvalidConditionExpression));

        public static string ConditionMissing => ResourceManager.GetString(nameof(ConditionMissing));

        public static string InvalidCustomMessageExpression => ResourceManager.GetString(nameof(InvalidCustomMessageExpression));

        public static string InvalidDimension => ResourceManager.GetString(nameof(InvalidDimension));

        /// <summary>
        /// This entry and the next are separate keys. Nothing here tests a value, so the caller
        /// decides whether zero is allowed and picks the matching message.
        /// </summary>
        public static string EnterZeroOrPositiveNumber => ResourceManager.GetString(nameof(EnterZeroOrPositiveNumber));

        public static string EnterNumberGreaterThanZero => ResourceManager.GetString(nameof(EnterNumberGreaterThanZero));

        /// <summary>
        /// Returned exactly as stored. If the resource text holds format placeholders, callers must
        /// fill them with string.Format themselves.
        /// </summary>
        public static string GreaterThanPreviousRecordString => ResourceManager.GetString(nameof(GreaterThanPreviousRecordString));

        public static string LessThanNextRecordString => ResourceManager.GetString(nameof(LessThanNextRecordString));

        public static string SpecificGravityOutOfRangeError => ResourceManager.GetString(nameof(SpecificGravityOutOfRangeError));

        public static string WatsonKGravityOutOfRangeError => ResourceManager.GetString(nameof(WatsonKGravityOutOfRangeError));

        /// <summary>
        /// A missing entry surfaces only as a null string at the caller, not as an exception, so
        /// callers that concatenate or display it get empty output.
        /// </summary>
        public static string AssayProcessingError => ResourceManager.GetString(nameof(AssayProcessingError));

        public static string DistillationTableMinimumRowError => ResourceManager.GetString(nameof(DistillationTableMinimumRowError));

        public static string ListBoxAscendingOrderError => ResourceManager.GetString(nameof(ListBoxAscendingOrderError));

        public static string ListBoxAscendingOrderForPercentDistilledError => ResourceManager.GetString(nameof(ListBoxAscendingOrderForPercentDistilledError));

        public static string ListBoxOutOfRangeError => ResourceManager.GetString(nameof(ListBoxOutOfRangeError));

        public static string ListBoxMissingDataError => ResourceManager.GetString(nameof(ListBoxMissingDataError));

        public static string DistillationGravityWarning => ResourceManager.GetString(nameof(DistillationGravityWarning));

        public static string SpecificGravityOutOfRangeWarning => ResourceManager.GetString(nameof(SpecificGravityOutOfRangeWarning));

        public static string APIGravityOutOfRangeWarning => ResourceManager.GetString(nameof(APIGravityOutOfRangeWarning));

        public static string GravityMolecularWeightTablesMinimumRowError => ResourceManager.GetString(nameof(GravityMolecularWeightTablesMinimumRowError));

        public static string GravityAverageError => ResourceManager.GetString(nameof(GravityAverageError));

        public static string MolecularWeightOutOfRangeError => ResourceManager.GetString(nameof(MolecularWeightOutOfRangeError));

        public static string PercentDistilledOutOfRangeError => ResourceManager.GetString(nameof(PercentDistilledOutOfRangeError));

        public static string EnterDataInBothColumnsError => ResourceManager.GetString(nameof(EnterDataInBothColumnsError));

        /// <summary>
        /// Tooltip text is fetched the same way as the error messages; the manager makes no
        /// distinction by use.
        /// </summary>
        public static string ExternalEquationsDLLNameReqToolTip => ResourceManager.GetString(nameof(ExternalEquationsDLLNameReqToolTip));

        public static string ExternalEquationsClassNameReqToolTip => ResourceManager.GetString(nameof(ExternalEquationsClassNameReqToolTip));

        public static string ValidBlendRatioForAtleastOneAssay => ResourceManager.GetString(nameof(ValidBlendRatioForAtleastOneAssay));

        public static string CheckAssayErrors => ResourceManager.GetString(nameof(CheckAssayErrors));

        public static string AddAtleastOneAssay => ResourceManager.GetString(nameof(AddAtleastOneAssay));

        public static string BlendMissingCutSetType => ResourceManager.GetString(nameof(BlendMissingCutSetType));

        public static string SelectCutset => ResourceManager.GetString(nameof(SelectCutset));

        public static string BlendProcessingError => ResourceManager.GetString(nameof(BlendProcessingError));

        public static string DuplicateAssay => ResourceManager.GetString(nameof(DuplicateAssay));

        public static string SelectedAssayHasErrors => ResourceManager.GetString(nameof(SelectedAssayHasErrors));

        public static string BlendMissingAssay => ResourceManager.GetString(nameof(BlendMissingAssay));

        public static string SelectAssay => ResourceManager.GetString(nameof(SelectAssay));

        public static string MethodNotFound => ResourceManager.GetString(nameof(MethodNotFound));

        public static string EmptyExpression => ResourceManager.GetString(nameof(EmptyExpression));

        /// <summary>
        /// As with the others, any parsing of the returned text, such as splitting a list of
        /// options, is left to the caller.
        /// </summary>
        public static string CustomMessageSeverityDefault => ResourceManager.GetString(nameof(CustomMessageSeverityDefault));

        public static string CustomMessageSeverityOptions => ResourceManager.GetString(nameof(CustomMessageSeverityOptions));

        public static string MissingMessage => ResourceManager.GetString(nameof(MissingMessage));

        /// <summary>
        /// The connection entries that follow are independent keys. Their order in this class has
        /// no effect on lookup.
        /// </summary>
        public static string ConnectionFromCantBeEmpty => ResourceManager.GetString(nameof(ConnectionFromCantBeEmpty));

        public static string ConnectionToCantBeEmpty => ResourceManager.GetString(nameof(ConnectionToCantBeEmpty));

        public static string ConnectionFromToCantBeSame => ResourceManager.GetString(nameof(ConnectionFromToCantBeSame));

        public static string MissingOrInvalidFromConnection => ResourceManager.GetString(nameof(MissingOrInvalidFromConnection));

        public static string MissingOrInvalidToConnection => ResourceManager.GetString(nameof(MissingOrInvalidToConnection));

        public static string ConnectionAlreadyExists => ResourceManager.GetString(nameof(ConnectionAlreadyExists));

        public static string ConnectionIteratorInvalidStartEnd => ResourceManager.GetString(nameof(ConnectionIteratorInvalidStartEnd));

        public static string ConnectionIteratorStartEndRequired => ResourceManager.GetString(nameof(ConnectionIteratorStartEndRequired));

        public static string ConnectionFromToVarsSameVarType => ResourceManager.GetString(nameof(ConnectionFromToVarsSameVarType));

        public static string ConnectionBetweenVectorScalarVars => ResourceManager.GetString(nameof(ConnectionBetweenVectorScalarVars));

        public static string ConnectionBetweenScalarVectorVars => ResourceManager.GetString(nameof(ConnectionBetweenScalarVectorVars));

        public static string ConnectionBetweenInvalidDimensionedVars => ResourceManager.GetString(nameof(ConnectionBetweenInvalidDimensionedVars));

        public static string ConnectionBetweenComponentsComponentSubset => ResourceManager.GetString(nameof(ConnectionBetweenComponentsComponentSubset));

        /// <summary>
        /// Adding a message means adding both a property here and an entry of the same name in
        /// StringResources.resx. A property without a matching entry still compiles and only
        /// returns null at run time.
        /// </summary>
        public static string ConnectionBetweenTwoDifferentComponentSubsets => ResourceManager.GetString(nameof(ConnectionBetweenTwoDifferentComponentSubsets));
    }
}
