namespace RA.Common
{
    /// <summary>
    /// A broken business rule found by a validator
    /// </summary>
    public class RuleError
    {
    }
}
