using System.Threading;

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
		/// completion to the test's synchronization context, which parallel tests kept busy.
		/// </summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Initialize()
		{
			ThreadPool.SetMinThreads(64, 64);
		}
	}
}
