/// <summary>
/// Non-generic cursor. Decrypt advances it with MoveNext until that returns false.
/// </summary>
internal interface ISequenceCursor
{
    bool MoveNext();

    object Current();

    void Reset();
}
