/*
 * Checks, through xUnit, what App and ViewModel.Clone produce. Starting App should show a MainPage
 * whose binder panels hold separate clones of the page's own parts. An exception thrown from a
 * Startup handler should be marked handled and written out as one line of script. Clone should
 * copy elements, panel children and list items into new instances. One static App, started once in
 * the static constructor, backs every test that reads RootVisual, while the error test builds its
 * own App and reads what the stub's HtmlWindow.Eval writes to Console.Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Xunit;

namespace MEFExtension.Tests
{
    public class AppTests
    {
        private static readonly App _app = new App();

        // ViewModel composes once, the first time anything touches it: the app starts before any test does
        static AppTests()
        {
            Application.Start(_app);
        }

        [Fact]
        public void StartShowsMainPageWhoseBinderPanelsHoldFreshClonesOfEveryPart()
        {
            var root = (StackPanel)Assert.IsType<MainPage>(_app.RootVisual).Content;
            var parts = root.Children.OfType<TextBlock>().ToList();
            var panels = root.Children.OfType<StackPanel>().ToList();
            var clones = panels.SelectMany(panel => panel.Children).Cast<TextBlock>().ToList();

            Assert.Equal(2, panels.Count);
            // Each panel must list the page's TextBlock texts in the same order, so parts reading
            // A, B require each panel to hold exactly A, B.
            Assert.All(panels, panel => Assert.Equal(parts.Select(part => part.Text), panel.Children.Cast<TextBlock>().Select(clone => clone.Text)));
            Assert.DoesNotContain(null, clones.Select(clone => clone.Name));
            Assert.Equal(clones.Count, clones.Select(clone => clone.Name).Distinct().Count());
            // TextBlock keeps reference equality here, so Distinct keeps every item only when no
            // clone is the same object as a part or as another clone.
            Assert.Equal(clones.Count + parts.Count, clones.Concat(parts).Distinct().Count());
        }

        [Fact]
        public void AnErrorEscapingStartupIsHandledAndReportedToThePage()
        {
            var app = new App();
            app.Startup += (sender, e) => throw new InvalidOperationException("a \"quoted\"\r\nerror\nhere");
            ApplicationUnhandledExceptionEventArgs reported = null;
            app.UnhandledException += (sender, e) => reported = e;
            var page = new StringWriter();
            var error = Console.Error;
            // Console.Error is swapped for a StringWriter to catch the script, and the old writer
            // goes back in finally so later tests still write to it.
            Console.SetError(page);
            try
            {
                Application.Start(app);
            }
            finally
            {
                Console.SetError(error);
            }

            Assert.True(reported.Handled);
            // Double quotes in the message become single quotes, and each \r\n or \n becomes a
            // backslash followed by n, which keeps the whole script on one line.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application a 'quoted'\\nerror\\nhere   at ", page.ToString());
            Assert.DoesNotContain("\n", page.ToString().TrimEnd());
            Assert.EndsWith("\");", page.ToString().TrimEnd());
        }

        [Fact]
        public void CloneIsANewInstanceWithTheSameValuesAndClonedContent()
        {
            var source = new UserControl { Name = "Control", Content = new TextBlock { Name = "Block", Text = "Text" } };

            var clone = ViewModel.Clone(source);

            Assert.NotSame(source, clone);
            Assert.Equal("Control", clone.Name);
            var content = Assert.IsType<TextBlock>(clone.Content);
            Assert.NotSame(source.Content, content);
            Assert.Equal(("Block", "Text"), (content.Name, content.Text));
        }

        [Fact]
        public void CloneOfAPanelHoldsClonesOfItsChildren()
        {
            var source = new StackPanel { Children = { new TextBlock { Text = "Child" } } };

            var clone = ViewModel.Clone(source);

            Assert.Equal("Child", Assert.IsType<TextBlock>(Assert.Single(clone.Children)).Text);
            Assert.NotSame(source.Children[0], clone.Children[0]);
        }

        [Fact]
        public void CloneCopiesACollectionsItemsThroughItsIndexer()
        {
            var source = new List<TextBlock> { new TextBlock { Text = "First" }, new TextBlock { Text = "Second" } };

            var clone = ViewModel.Clone(source);

            Assert.Equal(new[] { "First", "Second" }, clone.ConvertAll(item => item.Text));
            Assert.DoesNotContain(clone, source.Contains);
        }
    }
}
