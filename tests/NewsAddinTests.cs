/*
 * Drives the news add-in through the same calls the example host makes: each test opens NewsForm
 * windows docked into plain frame forms, steers them by setting control text, clicking buttons and
 * raising list events, then runs the message loop until the headline list shows the expected rows.
 * Controls are located by their designer names through Find. Every frame a test creates is kept in
 * _frames and disposed afterwards, which also drops its window from FrameHelper.Windows, so linker
 * messages in later tests cannot reach it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinControls;
using EliteAddinHelper;
using NewsAddin;
using Xunit;

namespace NewsAddin.Tests
{
    /// <summary>
    /// Each test opens news windows in frames as the example host does, against the news feed
    /// stand-in that test.sh starts.
    /// </summary>
    public class NewsAddinTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a fresh instance of this class for each test, so each test gets its own
        /// add-in, initialized with id 7, and its own frame list.
        /// </summary>
        private readonly NewsAddin _addin = new NewsAddin();
        private readonly List<Form> _frames = new List<Form>();

        public NewsAddinTests()
        {
            _addin.InitializeAddin(7);
        }

        public void Dispose()
        {
            // Disposing a frame disposes the news form docked inside it, and that form's Disposed
            // handler removes it from the linker broadcast list.
            _frames.ForEach(frame => frame.Dispose());
        }

        /// <summary>
        /// Keeps the pointer off the new window, so that no headline is hovered until a test says so.
        /// </summary>
        private IEliteAddinWindow OpenWindow()
        {
            // Mouse raises events with zero coordinates and moves the real cursor instead, so the
            // pointer position decides the row; parking it in the screen's bottom-right pixel
            // keeps it off every row.
            Cursor.Position = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Right - 1, Screen.PrimaryScreen.Bounds.Bottom - 1);
            var frame = new Form { Text = "News" };
            _frames.Add(frame);
            // Reading frame.Handle creates the handle before OpenWindow needs it, because
            // ParentFormToFrame finds the frame through Control.FromHandle.
            IEliteAddinWindow window = _addin.OpenWindow(frame.Handle);
            frame.Show();
            return window;
        }

        private NewsForm Open()
        {
            // The cast holds only while the add-in's window is a NewsForm, which the first test
            // asserts.
            return (NewsForm)OpenWindow();
        }

        private static T Find<T>(Control window, string name) where T : Control
        {
            // The search covers nested controls too, and Single throws if the name matches no
            // control or more than one.
            return (T)window.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs the message loop until done or 15 seconds have passed. Application.DoEvents would
        /// not return under Mono, whose list repaints without end once the owner-drawn items set
        /// their colors.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            // The deadline is checked on every 10 ms tick, so a condition that never comes true
            // ends the loop after about 15 seconds instead of hanging the run.
            DateTime until = DateTime.Now.AddSeconds(15);
            // This nested loop processes the window messages that deliver the add-in's UI updates,
            // and ExitThread ends only this inner loop.
            using (var loop = new ApplicationContext())
            using (var timer = new System.Windows.Forms.Timer { Interval = 10 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (done() || DateTime.Now > until)
                        loop.ExitThread();
                };
                timer.Start();
                Application.Run(loop);
            }
            // done is checked once more, so a timeout becomes a failed assertion while a condition
            // met on the last tick still passes.
            Assert.True(done(), "timed out");
        }

        private static void Pump(int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            // Only time satisfies this condition, so queued work runs for the given span; spans
            // over 15 seconds would fail.
            WaitFor(() => DateTime.Now > until);
        }

        private static string[] Rows(NewsForm window)
        {
            // Each row becomes all its subitem texts joined with nothing between, the form the
            // expected strings are written in.
            return Find<ListView>(window, "lstHeadlines").Items.Cast<ListViewItem>()
                .Select(item => string.Join("", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text))).ToArray();
        }

        /// <summary>
        /// Types the symbol, clicks Search and waits until the list shows the answer.
        /// </summary>
        private static string[] Search(NewsForm window, string symbol)
        {
            Find<TextBox>(window, "txtSymbol").Text = symbol;
            Find<Button>(window, "SearchButton").PerformClick();
            // "Searching..." fills the first row while a request is outstanding, so any other
            // first row, headlines or "No results found", means the answer has arrived.
            WaitFor(() => Rows(window).Length > 0 && Rows(window)[0] != "Searching...");
            return Rows(window);
        }

        /// <summary>
        /// Calls the list's protected event handler, as its message loop would.
        /// </summary>
        private static void Raise(ListView list, string handler, EventArgs e)
        {
            // The protected On method is looked up on Control and invoked virtually, so ListView's
            // overrides and the form's attached handlers run.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { e });
        }

        private static void Press(ListView list, Keys key)
        {
            // The key-down is offered to PreProcessMessage, as the message loop would before
            // dispatch, and the key-up event is then raised directly.
            Message keyDown = Message.Create(list.Handle, 256, (IntPtr)key, IntPtr.Zero);
            list.PreProcessMessage(ref keyDown);
            Raise(list, "OnKeyUp", new KeyEventArgs(key));
        }

        private static void Mouse(ListView list, string handler, int row)
        {
            // The cursor goes to x 200 and three pixels below the row's top, converted to screen
            // coordinates because Cursor.Position is screen-based.
            Cursor.Position = list.PointToScreen(new System.Drawing.Point(200, list.Items[row].Bounds.Top + 3));
            Raise(list, handler, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        }

        [Fact]
        public void OpenWindowShowsANewsFormInsideTheFrameAndTheListFollowsItsWidth()
        {
            var window = Assert.IsType<NewsForm>(OpenWindow());
            Assert.Same(_frames[0], window.Parent);
            Assert.True(window.Visible);

            var list = Find<ListView>(window, "lstHeadlines");
            int width = list.Width;
            // Widening the frame by 100 must widen the list by exactly 100: the form fills the
            // frame and the list follows the form.
            _frames[0].Width += 100;
            Assert.Equal(width + 100, list.Width);
        }

        [Fact]
        public void SearchListsEasternTimeHeadlinesAndHandlesUnknownAndEmptySymbols()
        {
            NewsForm window = Open();
            Assert.Equal(new[]
            {
                "7/10/2024 09:05:00 EST Acme opens a new plant in Ohio",
                "3/5/2024 14:30:00 EST Acme shares climb after earnings beat",
                "1/15/2024 10:00:00 EST Acme names a new chief executive",
                "11/20/2023 16:45:00 EST Acme recalls a batch of widgets",
            }, Search(window, "acme"));
            // The frame title takes the symbol upper-cased: "acme" gives "ACME Search Results".
            Assert.Equal("ACME Search Results", window.Parent.Text);

            // For an unknown symbol the feed returns one "RSS feed not found for nosuch" item,
            // which the list shows as "No results found".
            Assert.Equal(new[] { "No results found" }, Search(window, "nosuch"));

            Search(window, "acme");
            window.SetArticleSummaryText(3);
            Find<TextBox>(window, "txtSymbol").Text = "";
            Find<Button>(window, "SearchButton").PerformClick();
            // An empty symbol puts no "Searching..." row up to wait past, so the test pumps a
            // second, then checks that list and summary were cleared while the title keeps the
            // last symbol.
            Pump(1000);
            Assert.Empty(Rows(window));
            Assert.Equal("", Find<RichTextBox>(window, "txtSummary").Text);
            Assert.Equal("ACME Search Results", window.Parent.Text);
        }

        [Fact]
        public void SummaryOfAHeadlineIsShownAndEnablesTheFullArticle()
        {
            NewsForm window = Open();
            Search(window, "acme");
            var summary = Find<RichTextBox>(window, "txtSummary");
            var viewFull = Find<LinkLabel>(window, "lnkViewFull");
            Assert.False(viewFull.Enabled);

            window.SetArticleSummaryText(1);
            Assert.Equal("Acme Corp [Example Wire] reported quarterly earnings above estimates. Details: http://news.example.com/acme/earnings-table", summary.Text);
            Assert.True(viewFull.Enabled);

            // Index 0 and index 4, one past the last of the four rows, both show the fallback
            // text.
            window.SetArticleSummaryText(0);
            Assert.Equal("No Summary Provided", summary.Text);
            window.SetArticleSummaryText(4);
            Assert.Equal("No Summary Provided", summary.Text);
        }

        [Fact]
        public void HoverShowsASummaryUntilAClickSelectsAndASecondClickDeselects()
        {
            NewsForm window = Open();
            Search(window, "acme");
            var list = Find<ListView>(window, "lstHeadlines");
            var summary = Find<RichTextBox>(window, "txtSummary");

            // Hovering row 2 shows its summary; once a click selects row 3, hovering no longer
            // replaces the summary, and clicking the selected row again clears the selection.
            Mouse(list, "OnMouseMove", 2);
            Assert.Equal("The board named its finance chief as chief executive.", summary.Text);
            Mouse(list, "OnMouseUp", 3);
            Assert.True(list.Items[3].Selected);
            Assert.Equal("Acme is recalling widgets sold since August.", summary.Text);
            Mouse(list, "OnMouseMove", 2);
            Assert.Equal("Acme is recalling widgets sold since August.", summary.Text);
            Mouse(list, "OnMouseUp", 3);
            Assert.Empty(list.SelectedIndices);
        }

        [Fact]
        public void DownStepsOneHeadlineAndStopsAtTheLast()
        {
            // Two searched windows show that pressing keys in one list leaves the other's
            // selection alone.
            NewsForm window = Open(), other = Open();
            Search(window, "acme");
            Search(other, "globx");
            var list = Find<ListView>(window, "lstHeadlines");

            // From no selection the first Down selects row 0, and each further press moves one
            // row.
            Press(list, Keys.Down);
            Assert.Equal(new[] { 0 }, list.SelectedIndices.Cast<int>());
            Press(list, Keys.Down);
            Assert.Equal(new[] { 1 }, list.SelectedIndices.Cast<int>());
            Assert.StartsWith("Acme Corp [Example Wire]", Find<RichTextBox>(window, "txtSummary").Text);

            Press(list, Keys.Down);
            Press(list, Keys.Down);
            Assert.Equal(new[] { 3 }, list.SelectedIndices.Cast<int>());
            // A fifth press on the last row only has to run without throwing.
            Press(list, Keys.Down);

            // Each window steps through its own rows, and an emptied list has none to step from.
            var otherList = Find<ListView>(other, "lstHeadlines");
            Press(otherList, Keys.Down);
            Assert.Equal(new[] { 0 }, otherList.SelectedIndices.Cast<int>());
            Find<TextBox>(window, "txtSymbol").Text = "";
            Find<Button>(window, "SearchButton").PerformClick();
            // The empty search cleared the list at once, so Down finds no row to select.
            Press(list, Keys.Down);
            Assert.Empty(list.SelectedIndices);
        }

        [Fact]
        public void OnlyTheHttpFirstLinkOfTheSelectedHeadlineGoesToTheBrowser()
        {
            string opened = Path.GetTempFileName();
            string browser = Path.GetTempFileName();
            // The script set as BROWSER appends each URL it gets to a temp file, which tells the
            // test which links were opened.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + browser).WaitForExit();
            Environment.SetEnvironmentVariable("BROWSER", browser);

            NewsForm window = Open();
            Search(window, "acme");
            var list = Find<ListView>(window, "lstHeadlines");
            list.Items[2].Selected = true;
            window.SendLinkToBrowser();
            list.Items[1].Selected = true;
            window.SendLinkToBrowser();
            WaitFor(() => File.ReadAllText(opened).Length > 0);
            // After the first URL appears, another second gives any further launch time to append
            // before the file is compared.
            Pump(1000);
            Assert.Equal("http://news.example.com/acme/earnings\n", File.ReadAllText(opened));
        }

        [Fact]
        public void ASearchIsFollowedByWindowsOnTheSameChannelOnly()
        {
            NewsForm sender = Open(), follower = Open(), other = Open();
            // One click moves Off to Red and two move it to Green, so sender and follower share
            // Red while other is on Green.
            Find<LinkerButton>(sender, "linkerButton").PerformClick();
            Find<LinkerButton>(follower, "linkerButton").PerformClick();
            Find<LinkerButton>(other, "linkerButton").PerformClick();
            Find<LinkerButton>(other, "linkerButton").PerformClick();
            Search(other, "globx");

            Search(sender, "acme");
            // The search is broadcast to every open window; only the Red follower loads acme's
            // four headlines, and other keeps globx's two rows.
            WaitFor(() => Rows(follower).Length == 4);
            Assert.Equal("acme", Find<TextBox>(follower, "txtSymbol").Text);
            Assert.Equal("ACME Search Results", follower.Parent.Text);
            Assert.Equal("globx", Find<TextBox>(other, "txtSymbol").Text);
            Assert.Equal(2, Rows(other).Length);

            // A followed symbol takes the old headlines away at once, as Search does.
            other.ReceiveLinkerMessage(LinkerChannel.Green, "acme");
            // other is on Green, so the message applies; the list must be empty before any
            // pumping.
            Assert.Empty(Rows(other));
            WaitFor(() => Rows(other).Length == 4);
        }

        [Fact]
        public void LayoutKeepsChannelAndSymbolAndMalformedDataChangesNothing()
        {
            NewsForm saved = Open();
            Find<LinkerButton>(saved, "linkerButton").PerformClick();
            Find<LinkerButton>(saved, "linkerButton").PerformClick();
            Search(saved, "acme");
            string layout = saved.GetLayoutData();
            // Two clicks give Green, serialized as 1 because Red is 0.
            Assert.Equal("{\"LinkerChannel\":1,\"Symbol\":\"acme\"}", layout);

            NewsForm restored = Open();
            Search(restored, "globx");
            Assert.True(restored.LoadLayoutData(layout));
            // Loading the layout clears the globx rows at once and then searches acme.
            Assert.Empty(Rows(restored));
            WaitFor(() => Rows(restored).Length == 4);
            Assert.Equal(LinkerChannel.Green, Find<LinkerButton>(restored, "linkerButton").CurrentLink);
            Assert.Equal("acme", Find<TextBox>(restored, "txtSymbol").Text);
            Assert.Equal("ACME Search Results", restored.Parent.Text);

            NewsForm untouched = Open();
            // Truncated JSON still returns true, yet channel stays Off (-1), symbol empty, title
            // "News" and the list empty.
            Assert.True(untouched.LoadLayoutData("{\"LinkerChannel\":"));
            Pump(1000);
            Assert.Equal("{\"LinkerChannel\":-1,\"Symbol\":\"\"}", untouched.GetLayoutData());
            Assert.Equal("News", untouched.Parent.Text);
            Assert.Empty(Rows(untouched));
        }
    }
}
