/*
 * Display command for a Bohnus reshuffle that shows nothing: Execute returns an already resolved
 * promise, so anyone waiting on it continues at once.
 */
using System;
using Promises;
using garvoVo.Logic.BDD.Controller;
using garvoVo.Logic.BDD.Model;

namespace Assets.Scripts.Commands.Display
{
    public class DisplayReshuffleBohnusCommand : ICommand
    {

        public DisplayReshuffleBohnusCommand()
        {
        }
        
        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            def.Resolve();
            return def.Promise();
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
