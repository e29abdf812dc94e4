namespace RA.Common.DataShapes
{
    /// <summary>
    /// The kinds of vote; each is a row of the ReputationActionType table with its Value
    /// </summary>
    public enum ReputationActionType
    {
        VoteUp = 1,
        VoteDown = 2
    }
}
