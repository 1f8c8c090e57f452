/*
 * Drives the whole client through text commands: from the start menu into the tutorial, out of it
 * early, and into the printed rules behind a parental lock. Each test calls Play, which resets the
 * engine loop, rebuilds the scene and feeds lines one at a time, keeping the screen text after
 * each. The test then goes on calling UserInput.Handle on the same running scene. Assertions pick
 * screens by index, and screens[0] is the start screen, so a screen's index is one more than the
 * index of the line that produced it.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace BDD.Tests.Host
{
    /// <summary>
    /// The tutorial and the printed rules, played from the menu of the start.
    /// </summary>
    [Collection("Client")]
    public class TutorialTests
    {
        /// <summary>
        /// Commands in the form UserInput.Handle takes: a verb, then a path in the scene tree. The
        /// last two constants are path prefixes that get a field number or a card name appended.
        /// </summary>
        const string Page = "click Canvas/Game/Tutorial";
        const string EndTurn = "click Canvas/Game/EndTurn";
        const string Field = "Canvas/Game/Fields/Left/Field";
        const string Gifts = "Canvas/Game/GiftsToPlace/";

        // Every page of the tutorial: clicks on the panel, and the one move where a page waits for it (at page
        // 8 a click too many, which does not go on).
        static readonly string[] Tutorial = Pages(8)
            .Concat(new[] { "drag Canvas/Game/Hand/ActiveSlot/GardenBean " + Field + "0" }).Concat(Pages(2))
            .Concat(new[] { "drag Canvas/Game/Hand/ActiveSlot/RedBean " + Field + "1", EndTurn }).Concat(Pages(4))
            .Concat(new[] { "click Canvas/Game/GiftPanel/Center/SoyBean", EndTurn }).Concat(Pages(3))
            .Concat(new[] { "click Canvas/Game/GiftPanel/Center/StinkBean", EndTurn }).Concat(Pages(2))
            .Concat(new[]
            {
                "drag " + Gifts + "Cards/GardenBean " + Field + "0", "drag " + Gifts + "Cards/BlueBean " + Field + "2",
                "drag " + Gifts + "Cards/ChiliBean " + Gifts + "Discard"
            }).Concat(Pages(1))
            .Concat(new[] { "drag Canvas/Game/Harvest " + Field + "0", EndTurn }).Concat(Pages(2))
            .Concat(new[] { "click " + Gifts + "KeepBonus" }).Concat(Pages(4)).ToArray();

        /// <summary>
        /// Pages(3) yields the same page click three times. The tutorial array is built by splicing
        /// such runs between the moves a page waits for.
        /// </summary>
        static IEnumerable<string> Pages(int count)
        {
            return Enumerable.Repeat(Page, count);
        }

        // A new run of the program fed the lines; the screen after each line.
        static List<string> Play(params string[] lines)
        {
            // Reset and Build run before Start so that each test begins from a fresh scene, even
            // though these are static calls shared by every test in the collection.
            EngineLoop.Reset();
            Scene.Build();
            var screens = new List<string> { UserInput.Start() };
            foreach (string line in lines)
            {
                screens.Add(UserInput.Handle(line));
                // A screen that reports an error or a missing path fails the test at the line that
                // caused it, not at some later assertion.
                Assert.DoesNotContain("error:", screens.Last());
                Assert.DoesNotContain("not on screen", screens.Last());
            }
            return screens;
        }

        [Fact]
        public void TheTutorialIsPlayedPageByPageAndLeadsBackToTheMenu()
        {
            // The menu click plus the 39 tutorial lines give 41 screens. screens[9] follows the
            // eighth page click, screens[10] follows the first drag, and screens[25] follows the
            // EndTurn right after the StinkBean click.
            List<string> screens = Play(new[] { "click Canvas/Menu/MainPanel/Tutorial" }.Concat(Tutorial).ToArray());
            Assert.Contains("Canvas/TopPanel/Timer \"1/34\"", screens[1]);
            Assert.DoesNotContain("Canvas/Menu/", screens[1]);
            // Page 8 waits for the front card on field 0: a click on the panel does not go on.
            Assert.Contains("Canvas/TopPanel/Timer \"8/34\"", screens[9]);
            Assert.Contains("Canvas/TopPanel/Timer \"9/34\"", screens[10]);
            Assert.Contains(Field + "0/GardenBean", screens[10]);
            // The stink bean offer is a bluff that gets caught; the scripted gifts wait to be placed.
            Assert.Contains("Canvas/TopPanel/Timer \"23/34\"", screens[25]);
            Assert.Contains("Canvas/Game/Left/Score \"2\"", screens[25]);
            Assert.Contains(Gifts + "Cards/ChiliBean", screens[25]);
            // The second-to-last screen, taken before the final page click, still shows the last
            // page, 34/34.
            Assert.Contains("Canvas/TopPanel/Timer \"34/34\"", screens[screens.Count - 2]);

            // One click past the last page leaves the tutorial and brings back the menu, with no
            // game or timer left on screen.
            string menu = UserInput.Handle(Page);
            Assert.Contains("Canvas/Menu/MainPanel/Tutorial [button]", menu);
            Assert.DoesNotContain("Canvas/Game/", menu);
            Assert.DoesNotContain("Canvas/TopPanel/Timer", menu);
        }

        [Fact]
        public void TheTutorialIsLeftEarlyAfterTheQuestion()
        {
            // Exit does not leave at once: it shows a yes/no question, and only Yes returns to the
            // menu.
            string screen = Play("click Canvas/Menu/MainPanel/Tutorial", Page, "click Canvas/Game/Tutorial/Exit").Last();
            Assert.Contains("Canvas/YesNo/Yes [button]", screen);
            screen = UserInput.Handle("click Canvas/YesNo/Yes");
            Assert.Contains("Canvas/Menu/MainPanel/Tutorial [button]", screen);
            Assert.DoesNotContain("Canvas/Game/", screen);
        }

        [Fact]
        public void ThePrintedRulesOpenOnlyAfterTheRightAnswerToTheParentalLock()
        {
            // An answer of 1 counts as wrong here: the lock closes, and no OpenURL line appears.
            string screen = Play("click Canvas/Menu/MainPanel/Rules", "type Canvas/ParentalLock/Answer 1",
                "click Canvas/ParentalLock/Ok").Last();
            Assert.DoesNotContain("Canvas/ParentalLock", screen);
            Assert.DoesNotContain("OpenURL", screen);

            screen = UserInput.Handle("click Canvas/Menu/MainPanel/Rules");
            // The question line must occur exactly once, or Single throws.
            string question = screen.Split('\n').Single(line => line.StartsWith("Canvas/ParentalLock/Question"));
            // Takes the quoted text of the question, keeps the words that start with a digit and
            // sums the first two. For the words "3", "plus", "4" the numbers are 3 and 4, so the
            // answer typed is 7.
            int[] numbers = question.Split('"')[1].Split(' ').Where(word => char.IsDigit(word[0])).Select(int.Parse).ToArray();
            UserInput.Handle("type Canvas/ParentalLock/Answer " + (numbers[0] + numbers[1]));
            screen = UserInput.Handle("click Canvas/ParentalLock/Ok");
            // The right answer closes the lock, and the screen reports the rules document being
            // opened.
            Assert.Contains("OpenURL: https://downloads.example/content/download.php?group=rule&file=01658-GB-Rule-duel.pdf", screen);
            Assert.DoesNotContain("Canvas/ParentalLock", screen);
        }
    }
}
