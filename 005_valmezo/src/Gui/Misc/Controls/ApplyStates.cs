namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
    /// <summary>
    /// State of one step shown in an apply progress grid.
    /// </summary>
    public enum OperationState
    {
        Wait,
        Done,
        Fail
    }

    /// <summary>
    /// Steps of applying an ESX host; each value is the row of the step in <see cref="ApplyProgressGridControl"/>.
    /// </summary>
    public enum ApplyState
    {
        HostConnect,
        VerifyVMWareSDK,
        GatherInformation,
        PreparingP2V,
        VerifyFT,
        /// <summary>
        /// The last step, so ApplyProgressGridControl can omit its row without shifting the rows
        /// above it.
        /// </summary>
        CheckVZBoost,
        /// <summary>
        /// Not a row. Its value is the step count and the loop bound in InitGrid.
        /// </summary>
        Complete
    }

    /// <summary>
    /// Steps of applying an ESX host through a VA; the third row is <see cref="ApplyState.GatherInformation"/>.
    /// </summary>
    public enum VaApplyState
    {
        HostConnect,
        VerifyVMWareSDK,
        GatherInformation,
        VaHostConnect,
        PreparingP2V,
        VerifyFT,
        /// <summary>
        /// Not a row. Its value is the step count and the loop bound in InitGrid.
        /// </summary>
        Complete
    }

    /// <summary>
    /// Steps of applying a Xen server; each value is the row of the step in <see cref="XenApplyProgressGridControl"/>.
    /// </summary>
    public enum XenApplyState
    {
        HostConnect,
        PreparingP2V,
        VerifyFT,
        VerifyXenSDK,
        Complete
    }

    /// <summary>
    /// Steps of applying a Xen server through a VA.
    /// </summary>
    public enum XenVaApplyState
    {
        HostConnect,
        VerifyXenSDK,
        VAHostConnect,
        PreparingP2V,
        VerifyFT,
        Complete
    }
}
