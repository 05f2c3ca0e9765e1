using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// The steps that turn one list of pairs into another. The steps are applied in order, each
    /// index to the list as the steps before it left it: the rows both lists have are updated
    /// where they differ, then the rows only the new list has are added, or the rows only the old
    /// list has are removed.
    /// </summary>
    public static class ListDiff
    {
        public static List<Transformation> GenerateTransformations(IReadOnlyList<KeyValue<double, double>> current, IReadOnlyList<KeyValue<double, double>> updated)
        {
            var transformations = new List<Transformation>();
            var common = current.Count < updated.Count ? current.Count : updated.Count;
            for (var i = 0; i < common; i++)
            {
                if (!current[i].Equals(updated[i]))
                {
                    transformations.Add(new Transformation(Transformation.Operation.Update, i, updated[i]));
                }
            }

            for (var i = common; i < updated.Count; i++)
            {
                transformations.Add(new Transformation(Transformation.Operation.Add, i, updated[i]));
            }

            for (var i = common; i < current.Count; i++)
            {
                transformations.Add(new Transformation(Transformation.Operation.Remove, common, current[i]));
            }

            return transformations;
        }

        public class Transformation
        {
            public enum Operation
            {
                Add,
                Remove,
                Update
            }

            public Transformation(Operation op, int index, KeyValue<double, double> kv)
            {
                this.Op = op;
                this.Index = index;
                this.Kv = kv;
            }

            public Operation Op { get; }

            /// <summary>The row the step adds, removes or updates.</summary>
            public int Index { get; }

            /// <summary>The new pair (for a removal, the pair removed).</summary>
            public KeyValue<double, double> Kv { get; }
        }
    }
}
