namespace ZoneIDTrimmer.Shared
{
    using System;

    /// <summary>
    /// The shell's ISIOI_* flags that tell which parts of the overlay info are valid.
    /// </summary>
    [Flags]
    public enum ZoneIDIconFlags : uint
    {
        ISIOI_ICONFILE = 1,
        ISIOI_ICONINDEX = 2
    }
}
