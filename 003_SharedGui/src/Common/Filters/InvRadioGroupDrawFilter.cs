namespace Dravelin.SharedGui.Common.Filters
{
    /// <summary>
    /// Draw filter of the radio groups; the radio buttons keep their own look.
    /// </summary>
    public class InvRadioGroupDrawFilter : InvDrawFilter
    {
    }
}
