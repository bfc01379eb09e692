/*
 * Groups an identifier, an active flag, two floats and a sequence number.
 */
using System;

internal struct StateSnapshot
{
    public Guid Identifier;
    public bool IsActive;
    public float Scale;
    public uint Sequence;
    public float Offset;
}
