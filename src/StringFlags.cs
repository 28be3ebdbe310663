using System;

/// <summary>
/// How StringResolver's type initialization was first reached.
/// </summary>
[Flags]
internal enum StringFlags
{
    KnownCaller = 1,
    UnknownCaller = 2,
    ReflectionCaller = 4
}
