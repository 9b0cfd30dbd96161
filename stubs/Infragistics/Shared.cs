// Stand-in for Infragistics (NetAdvantage WinForms): the namespace Infragistics.Shared.
// The project imports it in several files but uses no type of it.
namespace Infragistics.Shared
{
    /// <summary>Keeps the namespace <c>Infragistics.Shared</c> in existence for the files that import it.</summary>
    public static class SharedPlaceholder
    {
    }
}
