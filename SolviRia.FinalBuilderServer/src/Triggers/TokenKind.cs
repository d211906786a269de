namespace SolviRia.FinalBuilderServer.Triggers
{
    /// <summary>
    /// The kind of a <see cref="Token"/>.
    /// </summary>
    internal enum TokenKind
    {
        Alphanumeric,
        Integer,
        Whitespace,
        Operator,
        NewLine,
        EndOfFile
    }
}
