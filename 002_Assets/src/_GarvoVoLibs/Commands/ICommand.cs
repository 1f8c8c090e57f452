using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step the client shows or sends. Its promise settles when the step is done; the message
    /// manager starts the next command only then.
    /// </summary>
    public interface ICommand
    {
        string MessageAsString();

        Promise<Exception> Execute();
    }
}
