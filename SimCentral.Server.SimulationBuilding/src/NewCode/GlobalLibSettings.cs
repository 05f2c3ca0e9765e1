/*
 * A serializable set of flags, one per library type kind, that select which initialization test
 * stubs to skip.
 */
using System;

namespace NewCode
{
	[Serializable]
	public class GlobalLibSettings
	{
		public bool SkipInitializeConditionTestStub;

		public bool SkipInitializeConnectionTypeTestStub;

		public bool SkipInitializeParameterTypeTestStub;

		public bool SkipInitializePortTypeTestStub;

		public bool SkipInitializeSubmodelTypeTestStub;

		public bool SkipInitializeVariableTypeTestStub;
	}
}
