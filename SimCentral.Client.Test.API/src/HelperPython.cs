/*
 * Lets .NET code walk a Python iterable held as a Python.NET object through dynamic calls.
 * ConvertPythonIterableToDotNetList checks the value is a PyObject and gets an iterator via
 * __iter__. GetItems then yields each item from __next__ until StopIteration. Each item is
 * converted by its Python class name: str to string, float-like to double or float, int-like to
 * int, long or text, and anything else to its string form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace SimCentral.Client.Test.API
{
	public static class HelperPython
	{
		/// <summary>
		/// Captures the class name from Python's type text, e.g. "&lt;class 'float'&gt;" gives Type
		/// "float".
		/// </summary>
		private const string classPattern = @"<class '(?<Type>.*?)'>";

		public static bool IsPyObject(object value)
		{
			// Matches the exact full type name, so a subclass of PyObject does not count.
			return (value.GetType().FullName == "Python.Runtime.PyObject" ? true : false);
		}

		public static string GetPyObjectClassName(dynamic value)
		{
			if (!IsPyObject(value))
				return null;

			try
			{
				return value.__class__.ToString();
			}
			catch (Exception)
			{
				// A failure while reading __class__ gives an empty string, unlike the null
				// returned for a value that is not a PyObject.
				return String.Empty;
			}
		}
		
		public static IEnumerable<object> ConvertPythonIterableToDotNetList(dynamic value)
		{
			if (!IsPyObject(value))
				return null;

			dynamic valueConverted = value;

			Result<dynamic> resultIterator = GetIterator(valueConverted);
			if (resultIterator.Status == false)
			{
				return null;
			}

			// GetItems is an iterator, so __next__ runs only as the caller enumerates and its
			// errors surface then. A second enumeration continues the same Python iterator, so
			// after exhaustion it yields nothing.
			return GetItems(resultIterator.Value);
		}

		[StructLayout(LayoutKind.Auto)]
		private record struct Result<T>(T Value, bool Status);

		private static Result<dynamic> GetIterator(dynamic? pyobjIterable)
		{
			try
			{
				dynamic objectIterator = pyobjIterable.__getattribute__("__iter__")();
				var result = new Result<dynamic>(objectIterator, Status: true);
				return result;
			}
			catch (Exception exceptionCatched)
			when (string.Equals(exceptionCatched.GetType().FullName, "Python.Runtime.PythonException", StringComparison.OrdinalIgnoreCase))
			{
				dynamic pythonException = exceptionCatched;
				// Only AttributeError, an object without __iter__, means "not iterable"; every
				// other Python error is rethrown.
				if (string.Equals(pythonException.Type.Name, "AttributeError", StringComparison.OrdinalIgnoreCase))
				{
					return new Result<dynamic>(null, false);
				}
				throw;
			}
		}

		private static IEnumerable<dynamic?> GetItems(dynamic? pyobjIter)
		{
			while (true)
			{
				Result<dynamic> item = HelperPython.GetNext(pyobjIter);
				if (item.Status == false)
				{
					// Python-iterator has just ended.
					yield break;
				}
				yield return item.Value;
			}
		}

		private static Result<dynamic?> GetNext(dynamic? pyobjIter)
		{
			try
			{
				dynamic resultNext = pyobjIter.__next__();
				object valueConverted = HelperPython.GetResultValue(resultNext);

				return new Result<dynamic?>(valueConverted, true);
			}
			catch (Exception exceptionCatched)
			when (string.Equals(exceptionCatched.GetType().FullName, "Python.Runtime.PythonException", StringComparison.OrdinalIgnoreCase))
			{
				dynamic pythonException = exceptionCatched;
				// StopIteration is Python's normal end signal, so it becomes Status false and
				// GetItems stops.
				if (string.Equals(pythonException.Type.Name, "StopIteration", StringComparison.OrdinalIgnoreCase))
				{
					return new Result<dynamic?>(null, false);
				}
				throw;
			}
		}

		private static dynamic? GetResultValue(dynamic? pyobjValue)
		{
			dynamic? valueConverted;
			string? typeName = HelperPython.GetTypeNameOfPyObjValue(pyobjValue);
			if (typeName == "str")
			{
				valueConverted = pyobjValue.ToString();
			}
			else if (typeName.Contains("float"))
			{
				try
				{
					// Tries double first and falls back to float only on the InvalidCastException
					// carrying this exact message.
					valueConverted = pyobjValue.AsManagedObject(typeof(double));
				}
				catch (InvalidCastException invalidCastException)
				when (invalidCastException.Message.Equals("Specified cast is not valid.", StringComparison.OrdinalIgnoreCase))
				{
					valueConverted = pyobjValue.AsManagedObject(typeof(float));
				}
			}
			else if (typeName.Contains("int"))
			{
				try
				{
					// Example: 5 becomes int; 2**40 fails int and becomes long; 2**70 fits neither
					// and is returned as its decimal text.
					valueConverted = pyobjValue.AsManagedObject(typeof(int));
				}
				catch (InvalidCastException)
				{
					// Outside the 32-bit range: widen to 64 bits, else keep the exact text.
					try
					{
						valueConverted = pyobjValue.AsManagedObject(typeof(long));
					}
					catch (InvalidCastException)
					{
						valueConverted = pyobjValue.ToString();
					}
				}
			}
			else
			{
				valueConverted = pyobjValue.ToString();
			}
			return valueConverted;
		}

		private static string? GetTypeNameOfPyObjValue(dynamic? pyobjValue)
		{
			string? name = HelperPython.GetPyObjectClassName(pyobjValue);
			// The one-second timeout bounds matching; no match gives an empty name, which falls
			// through to the ToString branch.
			var match = Regex.Match(name, classPattern, RegexOptions.None, TimeSpan.FromSeconds(1));
			return match.Success ? match.Groups["Type"].Value : String.Empty;
		}
	}
}
