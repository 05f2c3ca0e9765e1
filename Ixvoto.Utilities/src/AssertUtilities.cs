/*
 * Provides assertion helpers that throw AssertException, or DoesNotExecuteException, when a
 * condition fails. Most overloads route through the private Assert method, which builds the
 * failure text from parameter names captured with expression lambdas and the matching values, but
 * only when the check fails. Equality is decided by object.Equals after boxing, by an absolute
 * tolerance for doubles, or element by element for sequences. The null-check helpers throw
 * directly with their own messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;

namespace Ixvoto.Utilities
{
    public static class AssertUtilities
    {
        /// <summary>
        /// A mismatch in nullness is reported first. Two nulls pass. Otherwise the result rests on
        /// expected.Equals(actual) between the boxed values, so AreEqual(1, 1L) fails because an
        /// Int32 never equals an Int64.
        /// </summary>
        public static void AreEqual(object expected, object actual, string message)
        {
            // Each lambda yields a parameter name, and the names are later paired index by index
            // with parameterValues, so the two arrays must stay in the same order.
            var parameterNames = new[] { DiagnosticUtilities.GetVariableName(() => expected), DiagnosticUtilities.GetVariableName(() => actual) };
            object[] parameterValues = { expected, actual };

            AssertNullSynchronized(expected, actual);

            // if both arguments are nulls, we are done
            if (expected == null)
            {
                return;
            }

            Assert(expected.Equals(actual), parameterNames, parameterValues, message);
        }

        public static void AreEqual(object expected, object actual)
        {
            AreEqual(expected, actual, string.Empty);
        }

        public static void AreEqual(double expected, double actual, double tolerance, string message)
        {
            var p = new[] { DiagnosticUtilities.GetVariableName(() => expected), DiagnosticUtilities.GetVariableName(() => actual) };
            object[] v = { expected, actual };
            // Passes when the absolute difference is at most the tolerance. For example, 1.0 and
            // 1.05 pass with a tolerance of 0.1. A NaN on either side makes the comparison false,
            // so the assert fails.
            Assert(Math.Abs(actual - expected) <= tolerance, p, v, message);
        }

        public static void AreEqual(double expected, double actual, double tolerance)
        {
            const string msg = "";
            AreEqual(expected, actual, tolerance, msg);
        }

        public static void AreEqual(double expected, double actual)
        {
            // With three arguments this resolves to the object overload, so the doubles are boxed
            // and compared exactly with no tolerance.
            AreEqual(expected, actual, string.Empty);
        }

        public static void AreEqual<T>(IList<T> expectedList, IList<T> actualList)
        {
            CollectionsAreEqual(expectedList, actualList);
        }

        public static void AssertDoesNotExecute(string message)
        {
            // This condition is always true, so every call throws.
            if ("always true".StartsWith("always", StringComparison.Ordinal))
            {
                throw new DoesNotExecuteException(message);
            }
        }

        public static void AssertDoesNotExecute()
        {
            AssertDoesNotExecute(string.Empty);
        }

        public static void AssertNullSynchronized(object expected, object actual)
        {
            bool expected_is_null = expected == null;
            bool actual_is_null = actual == null;

            // Throws only when exactly one side is null. Two nulls or two non-nulls pass through
            // to the caller's own checks.
            if (expected_is_null != actual_is_null)
            {
                string e = expected == null ? "expected is null" : "expected is not null";
                string a = actual == null ? "actual is null" : "actual is not null";
                throw new AssertException("null mismatch (" + e + "," + a + ")");
            }
        }

        /// <summary>
        /// Checks nullness first, then the lengths, then each pair of elements in order with the
        /// boxed AreEqual. For example, [1, 2] against [1, 3] fails with "elements are not equal at
        /// index = 1".
        /// </summary>
        public static void CollectionsAreEqual<T>(IEnumerable<T> expected, IEnumerable<T> actual)
        {
            AssertNullSynchronized(expected, actual);

            // if both arguments are nulls, we are done
            if (expected == null)
            {
                return;
            }

            // Count() and the Zip below each enumerate the sequences, so a sequence that can be
            // read only once, or that changes between reads, gives unreliable results.
            AreEqual(expected.Count(), actual.Count(), "lists do not have the same length");

            int index = 0;

            foreach (var e in expected.Zip(actual, (l, v) => new { l, v }))
            {
                T l = e.l;
                T v = e.v;
                AreEqual(l, v, "elements are not equal at index = " + index.ToString());
                index++;
            }
        }

        public static void IsFalse(bool expression)
        {
            IsFalse(expression, "IsFalse failed");
        }

        [ContractAnnotation("expression: true => halt")]
        public static void IsFalse(bool expression, string message)
        {
            IsTrue(!expression, message);
        }

        [ContractAnnotation("expression: true => halt")]
        public static void IsFalse<T>(bool expression, T leftOperand, T rightOperand, string message)
        {
            // Negates the condition and passes it to IsTrue, so the expression value shown in the
            // failure text is the negated one.
            IsTrue(!expression, leftOperand, rightOperand, message);
        }

        [ContractAnnotation("expression: true => halt")]
        public static void IsFalse<T>(bool expression, T leftOperand, T rightOperand)
        {
            IsFalse(expression, leftOperand, rightOperand, "IsFalse failed");
        }

        public static void IsKindOf(object value, Type expectedType)
        {
            IsTrue(expectedType.IsInstanceOfType(value), "actual type = " + value.GetType() + ", expected type = " +
                expectedType);
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (value == null)
            {
                // The type argument is appended to the message, so failures from different
                // reference types can be told apart.
                throw new AssertException(message + " (type = " + typeof(T) + ")");
            }
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNull<T>(this T value) where T : class
        {
            IsNotNull(value, "value should not be null");
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNull(object value, string message)
        {
            if (value == null)
            {
                throw new AssertException(message);
            }
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNull(object value)
        {
            IsNotNull(value, "value should not be null");
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNullOrEmpty(string value, string msg = "")
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new AssertException(msg + "value should not be null or empty (value = " + value + ")");
            }
        }

        [ContractAnnotation("value:null => halt")]
        public static void IsNotNullOrEmpty<T>(IEnumerable<T> value)
        {
            // Any() reads at most one element, so a lazy sequence is only partly enumerated here.
            if (value == null || !value.Any())
            {
                throw new AssertException("collection should not be null or empty (value = " + value + ")");
            }
        }

        [ContractAnnotation("value:notnull => halt")]
        public static void IsNull(object value, string message)
        {
            if (value != null)
            {
                throw new AssertException(message);
            }
        }

        [ContractAnnotation("value:notnull => halt")]
        public static void IsNull(object value)
        {
            IsNull(value, "value should be null");
        }

        [ContractAnnotation("expression: false => halt")]
        public static void IsTrue(bool expression)
        {
            IsTrue(expression, "IsTrue failed");
        }

        [ContractAnnotation("expression: false => halt")]
        public static void IsTrue(bool expression, string message)
        {
            var p = new[] { DiagnosticUtilities.GetVariableName(() => expression) };
            object[] v = { expression };
            Assert(expression, p, v, message);
        }

        [ContractAnnotation("expression: false => halt")]
        public static void IsTrue<T>(bool expression, T leftOperand, T rightOperand, string message)
        {
            var p = new[]
            {
                DiagnosticUtilities.GetVariableName(() => expression),
                DiagnosticUtilities.GetVariableName(() => leftOperand),
                DiagnosticUtilities.GetVariableName(() => rightOperand)
            };
            object[] v = { expression, leftOperand, rightOperand };
            Assert(expression, p, v, message);
        }

        [ContractAnnotation("expression: false => halt")]
        public static void IsTrue<T>(bool expression, T leftOperand, T rightOperand)
        {
            IsTrue(expression, leftOperand, rightOperand, string.Empty);
        }

        public static void IsTrue(bool expression, Action onFail)
        {
            IsTrue(expression, onFail, string.Empty);
        }

        /// <summary>
        /// The callback runs before the assertion throws. If it throws itself, that exception
        /// propagates and the AssertException is never raised.
        /// </summary>
        public static void IsTrue(bool expression, Action onFail, string message)
        {
            if (!expression)
            {
                onFail.Invoke();
            }

            IsTrue(expression, message);
        }

        /// <summary>
        /// The parameter text is built only on failure, so passing checks never format the values.
        /// </summary>
        private static void Assert(bool expression, string[] parameterNames, object[] parameterValues, string message)
        {
            if (!expression)
            {
                string ps = StringUtilities.ParametersToString(parameterNames, parameterValues);

                throw new AssertException(message + " (" + ps + ")");
            }
        }
    
        /// <summary>
        /// Asserts with the value that was tested as the message.
        /// </summary>
        public static void IsTrue<T>(bool expression, T value)
        {
            // The tested value is formatted with the invariant culture, so 1.5 becomes "1.5" in
            // every locale.
            IsTrue(expression, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
