/*
 * Checks the order in which the client MessageManager runs queued commands. Each StepCommand
 * writes its name into the shared log when it runs, and the test settles its promise to let the
 * next command start. The constructor resets the engine loop and makes a new ProbeMessageManager,
 * and xUnit builds a new instance for every test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BDD.Tests.Client
{
    [Collection("Client")]
    public class CommandQueueTests
    {
        readonly List<string> log = new List<string>();
        readonly ProbeMessageManager manager;

        public CommandQueueTests()
        {
            EngineLoop.Reset();
            manager = ProbeMessageManager.Create();
        }

        [Fact]
        public void CommandsRunInOrderEachAfterThePreviousPromiseSettled()
        {
            // first leaves its promise open, so second and third wait behind it. Once first
            // resolves, second settles at once and third runs in that same call. Third stays open,
            // which keeps the manager Busy.
            var first = new StepCommand(log, "first");
            var second = new StepCommand(log, "second", settleAtOnce: true);
            var third = new StepCommand(log, "third");
            manager.Display(first);
            manager.Display(second);
            manager.Display(third);
            Assert.Equal(new[] { "first" }, log);

            first.Promise.Resolve();
            Assert.Equal(new[] { "first", "second", "third" }, log);
            Assert.True(manager.Busy);

            // A failed command frees the queue too.
            third.Promise.Reject(new Exception("failed"));
            Assert.False(manager.Busy);
        }

        [Fact]
        public void DisplaysAndRequestsGoBeforeTheWaitingInteractions()
        {
            var running = new StepCommand(log, "running");
            manager.Display(running);
            // These are queued as interaction, display, request, yet they run as display, request,
            // interaction: the interaction waits behind both other kinds.
            manager.Interaction(new StepCommand(log, "interaction", settleAtOnce: true));
            manager.Display(new StepCommand(log, "display", settleAtOnce: true));
            manager.Request(new StepCommand(log, "request", settleAtOnce: true));
            Assert.Equal(new[] { "running" }, log);

            running.Promise.Resolve();
            Assert.Equal(new[] { "running", "display", "request", "interaction" }, log);
        }

        [Fact]
        public void EmptyQueuesDropsTheWaitingCommandsAndLetsGoOfTheRunningOne()
        {
            var running = new StepCommand(log, "running");
            manager.Display(running);
            manager.Interaction(new StepCommand(log, "dropped", settleAtOnce: true));
            // The emptied queue frees the manager while running's promise is still open, so next
            // starts as soon as it is queued. Resolving running later runs neither the dropped
            // command nor next a second time.
            manager.EmptyQueues();
            Assert.False(manager.Busy);

            manager.Display(new StepCommand(log, "next", settleAtOnce: true));
            running.Promise.Resolve();
            Assert.Equal(new[] { "running", "next" }, log);
        }
    }
}
