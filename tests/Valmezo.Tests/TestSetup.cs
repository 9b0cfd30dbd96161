using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Valmezo.Tests.ByName", "Valmezo.Tests")]
[assembly: TestCaseOrderer("Valmezo.Tests.ByName", "Valmezo.Tests")]

namespace System.Runtime.CompilerServices
{
	/// <summary>The compiler's module initializer attribute, which net48 lacks.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace Valmezo.Tests
{
	internal static class TestSetup
	{
		/// <summary>
		/// The tests block thread-pool threads (forms waited for, SSH channels read); Mono adds threads to the pool slowly,
		/// which held the work of later tests back by tens of seconds. The pool starts with enough threads instead, and
		/// the test classes run one after the other (xunit.runner.json): background workers of the product post their
		/// completion to the test's synchronization context, which parallel tests kept busy. The application's data
		/// folder, company and product are set here, before the first test, whichever it is.
		/// </summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Initialize()
		{
			ThreadPool.SetMinThreads(64, 64);
			TestApplication.Prepare();
		}
	}

	/// <summary>
	/// Runs the test collections, and the tests of each class, in the order of their names, so that a run here runs
	/// them in the order of CI's run (xunit's own order changes from run to run).
	/// </summary>
	public class ByName : ITestCollectionOrderer, ITestCaseOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			return testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
		}

		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			return testCases.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
		}
	}
}
