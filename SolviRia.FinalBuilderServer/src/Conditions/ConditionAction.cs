namespace SolviRia.FinalBuilderServer.Conditions
{
    /// <summary>
    /// Discard stands for false and Queue for true. Member order gives them the values 0 and 1.
    /// </summary>
    public enum ConditionAction
    {
        /// <summary>
        /// ConditionAction equailvalent to a FALSE return value.
        /// </summary>
        Discard,
        /// <summary>
        /// ConditionAction equailvalent to a TRUE return value.
        /// </summary>
        Queue
    };
}
