namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    /// <summary>
    /// The values are fixed numbers, so existing members keep their numbers and new members go at
    /// the end.
    /// </summary>
    public enum EngineeringType : int
    {

        Simulation = 0,

        Model = 1,

        GraphicalObject = 2,

        Variable = 3,

        Parameter = 4,

        Equation = 5,

        VariableReference = 6,

        Trend = 7,

        TrendReference = 8,

        Scenario = 9,

        Profile = 10,

        ProfileReference = 11,

        OptimizationSet = 12,

        OptimizationSetVariableData = 13,

        Table = 14,

        TagCollection = 15,

        ElevatedReference = 16,

        HeatCurve = 17,

        PhaseEnvelope = 18,

        BVLEDiagram = 19,

        Flowsheet = 20,

        /// <summary>
        /// None is 21 and not 0, so default(EngineeringType) is Simulation and not None.
        /// </summary>
        None = 21,

        GraphicalFlowsheet = 22,

        Log = 23,

        ObveRo = 24,

        TernaryPhaseDiagram = 25,

        CaseStudy = 26,

        CaseStudyVariableParameterData = 27,

        PrintInfo = 28,

        StaticInfo = 29,
        GuaranteedReal = 30,
        Text = 31,
        Boolean = 32,

        /// <summary>
        /// A model shown in the properties window.
        /// </summary>
        ModelView = 33,

        // The stream types the flowsheet's delete confirmation names.
        GenStream = 34,
        IndependentVector = 35,
        MaterialStream = 36,

        // The client's names: a variable whose value is a real number that can be fixed, and one
        // whose value is text.
        Fixed = GuaranteedReal,
        String = Text,
        // The properties window's name for no engineering type.
        Undefined = None
    }
}
