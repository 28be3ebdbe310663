/// <summary>
/// The value a cell holds when it is empty.
/// </summary>
public enum Slot
{
    Empty = 0
}
