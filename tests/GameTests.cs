/*
 * Runs Form1 under xUnit, driving it through button clicks and a few of its fields, and checks the
 * board, the win streak, the turn indicators, the message boxes it raises and the records file it
 * writes. The constructor moves into a new temporary directory, starts a timer that reads and
 * closes every other open form, and shows one Form1. Dispose undoes these steps in reverse order.
 * Locator helpers find controls by visible text or screen position, Set and Board write and read
 * the grid as text, and Save calls saveScore with chosen values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace game1.Tests
{
    /// <summary>
    /// Drives a shown Form1 by clicking its buttons, each test in a fresh working directory.
    /// A timer closes every message box and keeps the strings it held.
    /// </summary>
    public class GameTests : IDisposable
    {
        readonly string home = Directory.GetCurrentDirectory();
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Form1 form;
        /// <summary>
        /// Ticks on the UI thread, so a click whose handler shows a message box has that box closed
        /// and can return.
        /// </summary>
        readonly Timer closer = new Timer { Interval = 100 };
        /// <summary>
        /// Holds every string found in closed boxes; tests look for one text with Contains, so any
        /// other private strings collected alongside do no harm.
        /// </summary>
        readonly List<string> messages = new List<string>();

        public GameTests()
        {
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            closer.Tick += (s, e) =>
            {
                // ToList copies the forms first, because Close removes a box from
                // Application.OpenForms while the loop runs.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is Form1)).ToList())
                {
                    // Reads the box's non-public instance string fields by reflection and drops
                    // null ones.
                    messages.AddRange(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(t => t != null));
                    box.Close();
                }
            };
            closer.Start();
            // The form is created after the directory change, so the records file it writes lands
            // in the temporary directory.
            form = new Form1();
            form.Show();
        }

        public void Dispose()
        {
            closer.Stop();
            form.Close();
            // The old directory is restored first, as the current working directory cannot be
            // deleted.
            Directory.SetCurrentDirectory(home);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// First throws when no visible button has the text, which fails the test.
        /// </summary>
        Button Find(string text) => form.Controls.OfType<Button>().First(b => b.Visible && b.Text == text);
        Button At(int x, int y) => form.Controls.OfType<Button>().First(b => b.Location == new Point(x, y));
        /// <summary>
        /// Cells sit 100 px apart from (25, 100); Cell(1, 2) is the button at (225, 200).
        /// </summary>
        Button Cell(int row, int column) => At(25 + 100 * column, 100 + 100 * row);
        /// <summary>
        /// In a game this label shows the streak; in the menu it shows the prompt.
        /// </summary>
        Label Streak => form.Controls.OfType<Label>().First(l => l.Location.Y == 21);
        /// <summary>
        /// "X0" means the player is X and the computer 0; "0X" means the reverse.
        /// </summary>
        string Indicators => At(25, 450).Text + At(225, 450).Text;
        string[] Records => File.ReadAllLines(Path.Combine(dir, "Рекорды.txt"));

        /// <summary>Rows top to bottom, "." for a free cell.</summary>
        string Board => string.Join("|", Enumerable.Range(0, 3).Select(r =>
            string.Concat(Enumerable.Range(0, 3).Select(c => Cell(r, c).Enabled ? "." : Cell(r, c).Text))));

        /// <summary>Clears the board, then marks the given cells, "X0." row by row.</summary>
        void Set(string board)
        {
            string cells = board.Replace("|", "");
            for (int i = 0; i < 9; i++)
            {
                // Index i maps to row i / 3 and column i % 3, so i = 5 gives row 1, column 2;
                // marked cells are disabled and free ones enabled, so Board reads them back.
                Cell(i / 3, i % 3).Text = cells[i] == '.' ? "" : cells[i].ToString();
                Cell(i / 3, i % 3).Enabled = cells[i] == '.';
            }
        }

        /// <summary>
        /// Skips play entirely, so the saved line shows exactly these values.
        /// </summary>
        void Save(string difficulty, int modifier, int score)
        {
            form.difficulty = difficulty;
            form.modifier = modifier;
            form.score = score;
            form.saveScore();
        }

        [Fact]
        public void StartOpensTheDifficultyMenu()
        {
            string seen = null;
            var check = new Timer { Interval = 200 };
            check.Tick += (s, e) =>
            {
                check.Stop();
                // Main builds a second Form1, found as the one that is not the fixture's form.
                Form1 shown = Application.OpenForms.OfType<Form1>().First(f => f != form);
                seen = shown.Text + ": " + string.Join(", ", shown.Controls.Cast<Control>()
                    .Where(c => c.Visible).Select(c => c.Text).OrderBy(t => t));
                // Closing that form lets Main return, so the Invoke call below stops blocking.
                shown.Close();
            };
            check.Start();
            // Main is non-public and takes no parameters, hence reflection and a null argument
            // list.
            typeof(Form1).Assembly.GetType("game1.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // The texts are sorted, so the expected list is alphabetical, not screen order.
            Assert.Equal("Крестики-нолики: Выберите сложность, Лёгкая, Сложная, Средняя", seen);
        }

        [Fact]
        public void DifficultySetsTheMultiplierAndShowsTheBoard()
        {
            // Each pass ends with Новая Игра, which brings the menu back so the next difficulty
            // button is visible.
            foreach (var (name, multiplier) in new[] { ("Лёгкая", 1), ("Средняя", 3), ("Сложная", 5) })
            {
                Find(name).PerformClick();
                Assert.Equal(multiplier, form.modifier);
                Assert.Equal("Побед подряд: 0", Streak.Text);
                Assert.Equal("...|...|...", Board);
                Assert.True(Cell(2, 2).Visible && Find("Заново").Visible && Find("Новая Игра").Visible);
                Assert.Equal("X0", Indicators);
                Assert.DoesNotContain(form.Controls.OfType<Button>(), b => b.Visible && b.Text == name);
                Find("Новая Игра").PerformClick();
            }
        }

        [Fact]
        public void MoveMarksTheCellAndTheComputerAnswers()
        {
            Find("Лёгкая").PerformClick();
            Cell(1, 1).PerformClick();
            Assert.Equal("X", Cell(1, 1).Text);
            Assert.False(Cell(1, 1).Enabled);
            // Only counts are checked, since the easy computer's cell is not fixed.
            Assert.Equal(1, Board.Count(c => c == '0'));
            Assert.Equal(7, Board.Count(c => c == '.'));
        }

        [Fact]
        public void RoundEndsCountSwapAndSave()
        {
            Find("Средняя").PerformClick();
            // A player line as X: the streak grows, the player becomes 0 and the computer opens.
            Set("XX.|...|...");
            Cell(0, 2).PerformClick();
            Assert.Equal("Побед подряд: 1", Streak.Text);
            Assert.Equal("0X", Indicators);
            Assert.Equal(1, Board.Count(c => c == 'X'));
            Assert.Equal(8, Board.Count(c => c == '.'));
            // A player line as 0: the player is X again and the board waits for them.
            Set("0..|0..|...");
            Cell(2, 0).PerformClick();
            Assert.Equal("Побед подряд: 2", Streak.Text);
            Assert.Equal("X0", Indicators);
            Assert.Equal("...|...|...", Board);
            // A full board: a draw, the board is cleared and the computer opens as X.
            Set("X0X|X00|0X.");
            Cell(2, 2).PerformClick();
            Assert.Contains("Ничья", messages);
            Assert.Equal("0X", Indicators);
            Assert.Equal(8, Board.Count(c => c == '.'));
            // A computer line: 2 wins on Средняя save 6, the streak is cleared and the player is X.
            Set("0.X|.X.|...");
            Cell(1, 0).PerformClick();
            Assert.Equal(new[] { "Лучшие рекорды:", "1. Средняя(x3) 6" }, Records);
            Assert.Equal("Побед подряд: 0", Streak.Text);
            Assert.Equal("X0", Indicators);
            Assert.Equal("...|...|...", Board);
            // As X again, a corner opening is answered with 0 in the center.
            Cell(0, 0).PerformClick();
            Assert.Equal("X..|.0.|...", Board);
        }

        [Fact]
        public void IndicatorsTellWhoseTurn()
        {
            Find("Средняя").PerformClick();
            At(25, 450).PerformClick();
            At(225, 450).PerformClick();
            // Pumps pending messages before the collected texts are checked.
            Application.DoEvents();
            Assert.Contains("Ты ходишь: X", messages);
            Assert.Contains("Враг ходит: 0", messages);
        }

        [Fact]
        public void RestartSavesTheStreakAndClearsTheBoard()
        {
            Find("Средняя").PerformClick();
            Set("XX.|...|...");
            Cell(0, 2).PerformClick();
            Find("Заново").PerformClick();
            // One win × 3 is saved as 3; the sides stay swapped from that win while the board is
            // cleared.
            Assert.Equal(new[] { "Лучшие рекорды:", "1. Средняя(x3) 3" }, Records);
            Assert.Equal("Побед подряд: 0", Streak.Text);
            Assert.Equal("...|...|...", Board);
            Assert.Equal("0X", Indicators);
        }

        [Fact]
        public void NewGameClearsAndReturnsToTheMenu()
        {
            Find("Лёгкая").PerformClick();
            Set("XX.|...|...");
            Cell(0, 2).PerformClick();
            Find("Новая Игра").PerformClick();
            Assert.Equal("Выберите сложность", Streak.Text);
            Assert.False(Cell(0, 0).Visible);
            Assert.Equal(0, form.wins);
            Find("Сложная").PerformClick();
            Assert.Equal("...|...|...", Board);
            Assert.Equal("X0", Indicators);
            // Going back to the menu after a win saved nothing, so no records file exists.
            Assert.False(File.Exists(Path.Combine(dir, "Рекорды.txt")));
        }

        [Fact]
        public void RecordsKeepTheBestFifteen()
        {
            Save("Лёгкая", 1, 2);
            Save("Средняя", 3, 6);
            Save("Сложная", 5, 6);
            // A zero score adds no line, as the next assertion lists three entries.
            Save("Сложная", 5, 0);
            Assert.Equal(new[] { "Лучшие рекорды:", "1. Средняя(x3) 6", "2. Сложная(x5) 6", "3. Лёгкая(x1) 2" }, Records);
            // Thirteen more entries make sixteen, but only fifteen are kept: Лёгкая 2 drops and
            // the two sixes fall to ranks 14 and 15, Средняя still ahead of Сложная.
            for (int score = 8; score <= 20; score++) Save("Лёгкая", 1, score);
            Assert.Equal(16, Records.Length);
            Assert.Equal("1. Лёгкая(x1) 20", Records[1]);
            Assert.Equal("14. Средняя(x3) 6", Records[14]);
            Assert.Equal("15. Сложная(x5) 6", Records[15]);
            // GetScore parses a record line and Text must rebuild the same line.
            var entry = new Form1.Score();
            entry.GetScore(Records[15]);
            Assert.Equal(Records[15], entry.Text());
        }

        [Fact]
        public void MediumBlocksTwoPlayerMarks()
        {
            Find("Средняя").PerformClick();
            // In the first case, X at 0 plus the click at 1 fill two cells of the top row, so the
            // computer puts 0 at 2.
            foreach (var (before, click, after) in new[] {
                ("X..|.0.|...", 1, "XX0|.0.|..."),
                ("X..|.0.|...", 3, "X..|X0.|0.."),
                (".0.|.X.|...", 0, "X0.|.X.|..0"),
                (".0.|.X.|...", 2, ".0X|.X.|0.."),
            })
            {
                Set(before);
                Cell(click / 3, click % 3).PerformClick();
                Assert.Equal(after, Board);
            }
        }

        [Fact]
        public void ComputerTakesTheFreeCenterAsZero()
        {
            foreach (string name in new[] { "Средняя", "Сложная" })
            {
                Find(name).PerformClick();
                Cell(0, 0).PerformClick();
                Assert.Equal("X..|.0.|...", Board);
                Find("Новая Игра").PerformClick();
            }
        }

        [Fact]
        public void HardCompletesItsOwnLineBeforeBlocking()
        {
            Find("Сложная").PerformClick();
            // One win is preset so the saved score shows the multiplier: 1 × 5 = 5.
            form.wins = 1;
            Set("X..|00.|...");
            // Clicking (0, 1) makes XX in the top row, yet the computer finishes its own middle
            // row at (1, 2); that loss saves the record and clears the board.
            Cell(0, 1).PerformClick();
            Assert.Equal(new[] { "Лучшие рекорды:", "1. Сложная(x5) 5" }, Records);
            Assert.Equal("...|...|...", Board);
        }
    }
}
