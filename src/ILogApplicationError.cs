/*
 * Declares a disposable contract for logging an exception under a numeric id, plus a parameterless
 * void delegate type.
 */
using System;

namespace ixlaDor
{
    public interface ILogApplicationError : IDisposable
    {
        uint LogApplicationError(uint errorId, Exception exception);
    }

    public delegate void StopAnimationDelegate();
}
