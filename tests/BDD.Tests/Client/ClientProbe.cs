using System;
using System.Collections.Generic;
using Assets.Scripts.Commands;
using garvoVo.Logic.BDD.Model;
using Promises;
using UnityEngine;
using Xunit;

namespace BDD.Tests.Client
{
    /// <summary>
    /// The client's tests share the engine loop and the singletons: they run one after another, over
    /// an empty data folder of their own.
    /// </summary>
    [CollectionDefinition("Client", DisableParallelization = true)]
    public class ClientCollection : ICollectionFixture<BDD.Tests.Host.DataFolder>
    {
    }

    /// <summary>
    /// The client's MessageManager, with its queue reachable from the tests; what the game logic
    /// asks it to show after a move is written down instead of drawn (there is no game screen).
    /// </summary>
    public class ProbeMessageManager : MessageManager, IBDDMessageManager
    {
        public readonly List<string> Shown = new List<string>();

        public void Display(ICommand command) { TryDisplay(command); }
        public void Interaction(ICommand command) { TryInteraction(command); }
        public void Request(ICommand command) { TryRequest(command); }

        public new void DisplayCardPlanted(Guid playerId, int fieldIndex, BeanType cardType) { Shown.Add("CardPlanted " + fieldIndex + " " + cardType); }
        public new void InteractionHandPlantingPhase(Guid playerId) { Shown.Add("HandPlanting"); }

        public static ProbeMessageManager Create()
        {
            return new GameObject("MessageManager").AddComponent<ProbeMessageManager>();
        }
    }

    /// <summary>
    /// A command that writes its name down when it runs; its promise settles when the test says so
    /// (or at once).
    /// </summary>
    public class StepCommand : ICommand
    {
        readonly List<string> log;
        readonly string name;
        readonly bool settleAtOnce;
        readonly Func<string> note;
        public readonly Deferred<Exception> Promise = new Deferred<Exception>();

        public StepCommand(List<string> log, string name, bool settleAtOnce = false, Func<string> note = null)
        {
            this.log = log;
            this.name = name;
            this.settleAtOnce = settleAtOnce;
            this.note = note;
        }

        public string MessageAsString() { return name; }

        public Promise<Exception> Execute()
        {
            log.Add(note == null ? name : name + " " + note());
            if (settleAtOnce) Promise.Resolve();
            return Promise.Promise();
        }
    }
}
