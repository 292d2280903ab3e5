namespace MiveDor.Cashier.Infrastructure.Enums;

/// <summary>
///     准入状态enum.
/// </summary>
public enum AccessStatus
{
    /// <summary>
    /// Zero means no access status has been set, and is also what an unset field holds.
    /// </summary>
    None = 0,

    /// <summary>
    ///     准入.
    /// </summary>
    Normal = 1,

    /// <summary>
    ///     审核中.
    /// </summary>
    Review = 2,

    /// <summary>
    ///     拒绝.
    /// </summary>
    Reject = 3
}
