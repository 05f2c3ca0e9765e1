/*
 * Holds an ordered, append-only list of solver variables and derives filtered views from it.
 * GetFixed, GetFree, GetNonStale and GetUninitialized return new SolnVariables over the same
 * variable objects, and ToStringSummary builds on them to report names. Fixed and Free parse
 * "name=value" strings into new SolnVariable instances. Appending, enumeration, indexed reads,
 * CopyTo and Clear work; Contains, Remove, IndexOf, Insert, RemoveAt and indexer assignment throw
 * NotSupportedException.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using SimCentral.Server.Solver.Interfaces;
    using Ixvoto.Utilities;

    [Obsolete("Should not be used anymore in performance code")]
    public class SolnVariables : IList<ISolnVariable>
    {
        private readonly List<ISolnVariable> variables;

        public int Count { get { return this.variables.Count; } }

        /// <summary>
        /// Never assigned, so it reads false.
        /// </summary>
        public bool IsReadOnly { get; }

        public SolnVariables()
        {
            this.variables = new List<ISolnVariable>();
        }

        public SolnVariables(int capacity)
        {
            this.variables = new List<ISolnVariable>(capacity);
        }

        public SolnVariables(IEnumerable<ISolnVariable> existingVariables)
        {
            this.variables = new List<ISolnVariable>(existingVariables);
        }

        /// <summary>
        /// A negative limit returns every name; otherwise the first names in list order, e.g. 2 on
        /// five variables gives the first two and 0 gives an empty list.
        /// </summary>
        public List<string> Names(int maximumValuesToInclude = -1)
        {
            if (maximumValuesToInclude < 0)
            {
                return this.Select(v => v.Name).ToList();
            }

            return this.Select(v => v.Name).Take(maximumValuesToInclude).ToList();
        }

        public List<string> OriginalNames(int maximumValuesToInclude = -1)
        {
            if (maximumValuesToInclude < 0)
            {
                return this.Select(v => v.OriginalName).ToList();
            }

            return this.Select(v => v.OriginalName).Take(maximumValuesToInclude).ToList();
        }

        public bool TryGetSolnVariable(string name, out ISolnVariable solnVariable)
        {
            // Compares OriginalName ordinally and case-insensitively, so "Flow" finds "FLOW"; with
            // duplicates the first in list order wins, and no match leaves the out value null.
            solnVariable = this.variables.Find(a => a.OriginalName.Equals(name, StringComparison.OrdinalIgnoreCase));
            return solnVariable != null;
        }

        public SolnVariables GetFixed(bool isParameterIncluded = true)
        {
            // Passing false drops parameter-type variables, which SolnVariable fixes whenever
            // IsParameterType is set to true.
            return isParameterIncluded ? new SolnVariables(this.Where(v => v.Fixed)) : new SolnVariables(this.Where(v => v.Fixed && !v.IsParameterType));
        }

        public SolnVariables GetUninitialized()
        {
            // Null entries are skipped; both positive and negative infinity count as
            // uninitialized, matching the positive infinity Parse uses when no value is given.
            return new SolnVariables(this.Where(v => (v != null) && double.IsInfinity(v.Value)));
        }

        public SolnVariables GetFree()
        {
            return new SolnVariables(this.Where(v => !v.Fixed));
        }
        
        public SolnVariables GetNonStale()
        {
            return new SolnVariables(this.Where(v => !v.IsStale()));
        }

        /// <summary>
        /// Static and returns a new collection, while Free appends to this one and returns it, so
        /// calls chain: Fixed("a=1", "b").Free("c=2.5") yields a fixed at 1, b fixed at positive
        /// infinity and c free at 2.5.
        /// </summary>
        public static SolnVariables Fixed(params string[] values)
        {
            return Parse(values, true);
        }

        public SolnVariables Free(params string[] values)
        {
            foreach (ISolnVariable solnVariable in Parse(values, false))
            {
                this.Add(solnVariable);
            }

            return this;
        }

        private static SolnVariables Parse(string[] values, bool isFixed)
        {
            SolnVariables variables = new SolnVariables();

            foreach (string value in values)
            {
                double initialValue = double.PositiveInfinity;
                // Splitting on '=' means "x=1=2" uses only "1", and "=3" gives an empty name and
                // is skipped; a value that is not a number makes double.Parse throw.
                string[] parts = value.Split('=');
                string name = parts[0];
                if (!string.IsNullOrEmpty(name))
                {
                    if (parts.Length > 1)
                    {
                        initialValue = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    }

                    // Fixed set to true moves the new variable to CorrectlySpecified; false leaves
                    // it Stale.
                    variables.Add(new SolnVariable(name, initialValue)
                    {
                        Fixed = isFixed
                    });
                }
            }

            return variables;
        }

        public  void Add(ISolnVariable item)
        {
            this.variables.Add(item);
        }

        /// <summary>
        /// Writes one line per non-empty group, with parameters counted among the fixed, e.g. a
        /// fixed and b, c free give "Fixed: a" then "Free : b,c"; an empty collection gives an
        /// empty string.
        /// </summary>
        public string ToStringSummary(bool showUninitialized = false)
        {
            List<string> fixedValues = this.GetFixed().OriginalNames();
            List<string> freeValues = this.GetFree().OriginalNames();

            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder builder = pooledStringBuilder.Builder;
            if (fixedValues.Count > 0)
            {
                builder.AppendLine("Fixed: " + fixedValues.JoinWith(","));
            }

            if (freeValues.Count > 0)
            {
                builder.AppendLine("Free : " + freeValues.JoinWith(","));
            }

            if (showUninitialized)
            {
                List<string> uninitializedValues = this.GetUninitialized().OriginalNames();
                if (uninitializedValues.Count > 0)
                {
                    builder.AppendLine("Uninitialized : " + uninitializedValues.JoinWith(","));
                }
            }

            return pooledStringBuilder.ToStringAndFree();
        }

        public string ToSortedCsvTable(string title = "Variables", bool showValues = false)
        {
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder builder = pooledStringBuilder.Builder;

            builder.AppendLine(title);
            // Sorted by Name with the default string comparer; each row is the name, Fixed or
            // Free, and with showValues the value, e.g. "x, Fixed, 3".
            foreach (ISolnVariable v in this.OrderBy(v => v.Name))
            {
                string fixedVal = (v.Fixed) ? "Fixed" : "Free";
                if (showValues)
                {
                    builder.AppendLine("{0}, {1}, {2}".FormatWith(v.Name, fixedVal, v.Value));
                }
                else
                {
                    builder.AppendLine("{0}, {1}".FormatWith(v.Name, fixedVal));
                }
            }

            return pooledStringBuilder.ToStringAndFree();
        }

        public IEnumerator<ISolnVariable> GetEnumerator()
        {
            return this.variables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Appends in enumeration order; duplicates are kept.
        /// </summary>
        public void AddRange(IEnumerable<ISolnVariable> solnVariables)
        {
            foreach (ISolnVariable solnVariable in solnVariables)
            {
                this.Add(solnVariable);
            }
        }

        public void Clear()
        {
            this.variables.Clear();
        }

        public void CopyTo(ISolnVariable[] array, int arrayIndex)
        {
            this.variables.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Returns null past the end instead of throwing, but a negative index still reaches the
        /// list and throws ArgumentOutOfRangeException.
        /// </summary>
        public ISolnVariable GetVariableFromFlattenedIndex(int flattenedIndex)
        {
            if (flattenedIndex >= this.variables.Count)
            {
                return null;
            }

            return this.variables[flattenedIndex];
        }

        public ISolnVariable this[int index]
        {
            // Reads go to the list and throw for out-of-range indices; assignment is rejected.
            get { return this.variables[index]; }
            set { throw new NotSupportedException(); }
        }

        public bool Contains(ISolnVariable item)
        {
            throw new NotSupportedException();
        }

        public bool Remove(ISolnVariable item)
        {
            throw new NotSupportedException();
        }

        public int IndexOf(ISolnVariable item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, ISolnVariable item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
    }
}
