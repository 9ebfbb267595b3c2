/*
 * Marks objects that can be disposed and reset to a starting state.
 */
using System;

public interface IObject : IDisposable
{
    void Reset();
}
