/// <summary>
/// Typed cursor. ax is the item the cursor stands on.
/// </summary>
internal interface ICursor<T> : ISequenceCursor, IReleasable
{
    T ax();
}
