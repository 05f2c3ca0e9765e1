/*
 * Gives fixed positions for the properties of some entities, and for four of them a map from a
 * property's name to its position, so a name such as "Description" can be turned into an index.
 * Each map is built in a static constructor, which the runtime runs once, before the class is
 * first used. Positions are per entity and are not shared: the same name can sit at different
 * positions in different entities. ScenarioCommand has positions only and no map.
 */
using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.Entities
{
    public static class PropertyIndices
    {
        public static class Scenario
        {
            public const int IdIndex = 0;
            public const int NameIndex = 1;
            public const int ErrorIndex = 2;
            public const int ErrorMessageIndex = 3;
            public const int DescriptionIndex = 4;

            /// <summary>
            /// Fills the map from the constants above. "Error" maps to 2, so
            /// NameToIndicesMap["Error"] equals ErrorIndex.
            /// </summary>
            static Scenario()
            {
                NameToIndicesMap = new Dictionary<String, Int32>
                {
                    {"Id", IdIndex},
                    {"Name", NameIndex},
                    {"Error", ErrorIndex},
                    {"ErrorMessage", ErrorMessageIndex},
                    {"Description", DescriptionIndex},
                };
            }

            /// <summary>
            /// A get-only auto-property, so it can be assigned only in the static constructor.
            /// Through IReadOnlyDictionary, the indexer throws KeyNotFoundException for a name that
            /// is not present, while TryGetValue returns false instead.
            /// </summary>
            public static IReadOnlyDictionary<String, Int32> NameToIndicesMap { get; }
        }

        public static class OptimizationSet
        {
            public const int IdIndex = 0;
            public const int NameIndex = 1;
            public const int ErrorMessageIndex = 2;
            /// <summary>
            /// OptimizationSet has no Error entry, so ErrorMessage is at 2 and Description at 3,
            /// one lower than in Scenario.
            /// </summary>
            public const int DescriptionIndex = 3;

            static OptimizationSet()
            {
                NameToIndicesMap = new Dictionary<String, Int32>
                {
                    {"Id", IdIndex},
                    {"Name", NameIndex},
                    {"ErrorMessage", ErrorMessageIndex},
                    {"Description", DescriptionIndex},
                };
            }

            public static IReadOnlyDictionary<String, Int32> NameToIndicesMap { get; }
        }

        public static class CaseStudy
        {
            public const int IdIndex = 0;
            public const int NameIndex = 1;
            public const int DescriptionIndex = 2;
            public const int SnapshotIndex = 3;

            static CaseStudy()
            {
                // Filled by indexer assignments rather than an initializer. With a repeated name,
                // the later assignment would replace the earlier one instead of throwing as Add
                // does.
                NameToIndicesMap = new Dictionary<String, Int32>();
                NameToIndicesMap["Id"] = IdIndex;
                NameToIndicesMap["Name"] = NameIndex;
                NameToIndicesMap["Description"] = DescriptionIndex;
                NameToIndicesMap["Snapshot"] = SnapshotIndex;
            }

            public static Dictionary<String, Int32> NameToIndicesMap { get; }
        }

        public static class History
        {
            public const int IdIndex = 0;
            public const int NameIndex = 1;
            public const int MultipleIndex = 2;
            public const int PointsIndex = 3;

            static History()
            {
                // The key "NumberOfPoints" maps to PointsIndex, so the key and the constant's name
                // differ.
                NameToIndicesMap = new Dictionary<String, Int32>
                {
                    {"Id", IdIndex},
                    {"Name", NameIndex},
                    {"Multiple", MultipleIndex},
                    {"NumberOfPoints", PointsIndex}
                };
            }

            public static IReadOnlyDictionary<String, Int32> NameToIndicesMap { get; }
        }

        /// <summary>
        /// Positions run from 0 to 8, and PropertyNames.ScenarioCommand's Arg5 and Arg6 have no
        /// position here.
        /// </summary>
        public static class ScenarioCommand
        {
            public const int IdIndex = 0;
            public const int SequenceIdIndex = 1;
            public const int ErrorIndex = 2;
            public const int ErrorMessageIndex = 3;
            public const int CommandNameIndex = 4;
            public const int Arg1Index = 5;
            public const int Arg2Index = 6;
            public const int Arg3Index = 7;
            public const int Arg4Index = 8;
        }
    }
}
