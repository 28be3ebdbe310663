internal interface ISequenceBase<T>
{
    ICursor<T> GetEnumerator();
}
