/// <summary>
/// Cleanup hook. Decrypt releases the sequence cursor through it in finally.
/// </summary>
internal interface IReleasable
{
    void Release();
}
