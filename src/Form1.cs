/*
 * Runs a single-window tic-tac-toe game against a computer opponent and keeps a top-15 score table
 * in a text file. The constructor builds every control hidden, then shows the difficulty menu;
 * picking a level sets a score multiplier and reveals the 3x3 grid. Each cell click places the
 * player's mark and runs WinCheck and the draw test, then EnemyTurn answers and both checks run
 * again. The EnemyClick flag is shared by these methods: false means the opponent still owes a
 * move, and a placement or a finished round sets it true. A loss, or the restart button, turns the
 * win streak times the multiplier into a score, which saveScore merges into the file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace game1
{
    public class Form1 : Form
    {
        /// <summary>
        /// One leaderboard row, written as "place. difficulty(xmodifier) score" and read back from
        /// that same form; the constructor's defaults (score 0, place 1, modifier 1) are what a row
        /// keeps when there is no line to parse.
        /// </summary>
        public class Score
        {
            public int score;
            public int place;
            public int modifier;
            public string difficulty;
            public Score()
            {
                 score = 0;
                 place = 1;
                 modifier = 1;
            }

            /// <summary>
            /// Example: place 2, difficulty "Средняя", modifier 3 and score 12 give "2. Средняя(x3)
            /// 12", the format GetScore expects.
            /// </summary>
            public string Text()
            {
                return string.Format("{0}. {1}(x{2}) {3}", place, difficulty, modifier, score);
            }

            /// <summary>
            /// Parses a line made by Text; a null line (past the end of the file) leaves every
            /// field at its default. Trace for "2. Средняя(x3) 12": place is the digits before the
            /// first '.', so 2; difficulty is the text from two characters after that '.' up to
            /// '(', here indices 3 to 9; modifier is the text between 'x' and ')', so 3; score
            /// comes from the text after a space.
            /// </summary>
            public void GetScore(string line)
            {
                if(line != null)
                {
                    // Precondition: the line holds a '.', or this scan runs past its end and
                    // throws IndexOutOfRangeException.
                    int i = 0; while (!line[i].Equals('.')) { i++; }
                    Int32.TryParse(line.Substring(0, i), out this.place);
                    for (int g = 0; g < line.Length; g++)
                    {
                        i = 0; if (line[g].Equals('.')) { while (!line[g + i + 1].Equals('(')) { i++; } this.difficulty = line.Substring(g + 2, i - 1); }
                        i = 0; if (line[g].Equals('x')) { while (!line[g + i].Equals(')')) { i++; } Int32.TryParse(line.Substring(g + 1, i - 1), out this.modifier); }
                        // Every space triggers a parse of the rest of the line, and TryParse
                        // writes 0 when that parse fails, so the value kept is the one after the
                        // last space: in the example the first space yields 0 and the space before
                        // "12" yields 12.
                        if (line[g].Equals(' ')) { Int32.TryParse(line.Substring(g + 1), out this.score); }
                    }
                }
            }
        }
        /// <summary>
        /// Score multiplier set by Dif: 1 for Лёгкая, 3 for Средняя, 5 for Сложная.
        /// </summary>
        public int modifier;
        /// <summary>
        /// Last computed result, wins times modifier, which saveScore inserts into the table.
        /// </summary>
        public int score;
        /// <summary>
        /// Board cells indexed [row, column]: ButtonCreate places [i, j] at x = 25 + 100*j, y = 100
        /// + 100*i.
        /// </summary>
        private Button[,] buttons = new Button[3, 3];
        private Random rand = new Random();
        /// <summary>
        /// Cell coordinates last drawn by the random-move loops in EnemyTurn.
        /// </summary>
        public int x, y;
        /// <summary>
        /// Current symbols of the player and the opponent; the opponent's is the digit zero "0",
        /// matching the texts compared in EnemyTurn, WinCheck and ChangePlayers. They swap after
        /// each player win or draw.
        /// </summary>
        public string pturn = "X", eturn = "0";
        /// <summary>
        /// Current win streak; label1 shows it, and a loss, a restart or a new game resets it to 0.
        /// </summary>
        public int wins = 0;
        /// <summary>
        /// True when the opponent has no move pending; ButtonClick clears it, and EnemyTurn
        /// placements and WinCheck set it again, so EnemyTurn places nothing once a round has
        /// ended.
        /// </summary>
        public bool EnemyClick = true;
        /// <summary>
        /// Fifteen leaderboard rows, rebuilt from the file by each saveScore call.
        /// </summary>
        public Score[] records = new Score[15];
        /// <summary>
        /// Selected level name; EnemyTurn switches on it and saveScore writes it into the new row.
        /// </summary>
        public string difficulty;

        /// <summary>
        /// label1 is the header (menu prompt or streak counter); button0 returns to a new game,
        /// button1 restarts, button2 to button4 pick a difficulty, and button5 and button6 show the
        /// two symbols under the captions label2 and label3.
        /// </summary>
        Label label1 = new Label();
        Label label2 = new Label();
        Label label3 = new Label();
        Button button0 = new Button();
        Button button1 = new Button();
        Button button2 = new Button();
        Button button3 = new Button();
        Button button4 = new Button();
        Button button5 = new Button();
        Button button6 = new Button();
        
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Width and Height are set after InitializeComponent, so the outer size 370x625 replaces
        /// the client size set there; ButtonCreate has to run before MainMenu, which only toggles
        /// controls that ButtonCreate makes.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.Width = 370;
            this.Height = 625;
            StartPosition = FormStartPosition.CenterScreen;
            ButtonCreate();
            MainMenu();
        }

        /// <summary>
        /// Creates and adds all controls once, hidden except label1; later screens change only
        /// Visible, Text and Enabled. The three difficulty buttons share Dif and the nine cells
        /// share ButtonClick, and each handler acts on the sender passed in.
        /// </summary>
        private void ButtonCreate()
        {
            label1.Text = "Побед подряд: 0";
            label1.Location = new Point(97, 21);
            label1.Font = new Font(new FontFamily("Times New Roman"), 16);
            label1.Size = new Size(180, 23);
            this.Controls.Add(label1);

            button2.Click += new EventHandler(Dif);
            button2.Size = new Size(160, 120);
            button2.Font = new Font(new FontFamily("Times New Roman"), 16);
            button2.Location = new Point(105, 390);
            // Dif and EnemyTurn match these exact texts, so renaming a difficulty needs the same
            // change in both.
            button2.Text = "Лёгкая";
            button2.Visible = false;
            this.Controls.Add(button2);

            button3.Click += new EventHandler(Dif);
            button3.Size = new Size(160, 120);
            button3.Font = new Font(new FontFamily("Times New Roman"), 16);
            button3.Location = new Point(105, 240);
            button3.Text = "Средняя";
            button3.Visible = false;
            this.Controls.Add(button3);

            button4.Click += new EventHandler(Dif);
            button4.Size = new Size(160, 120);
            button4.Font = new Font(new FontFamily("Times New Roman"), 16);
            button4.Location = new Point(105, 90);
            button4.Text = "Сложная";
            button4.Visible = false;
            this.Controls.Add(button4);

            button0.Click += new EventHandler(NewGame);
            button0.Size = new Size(200, 32);
            button0.Font = new Font(new FontFamily("Times New Roman"), 16);
            button0.Location = new Point(125, 58);
            button0.Text = "Новая Игра";
            button0.Visible = false;
            this.Controls.Add(button0);

            button1.Click += new EventHandler(RestartGame);
            button1.Size = new Size(100, 32);
            button1.Font = new Font(new FontFamily("Times New Roman"), 16);
            button1.Location = new Point(25, 58);
            button1.Text = "Заново";
            button1.Visible = false;
            this.Controls.Add(button1);

            // Both symbol indicators route to ButtonClickSeeTurn, which reports whose symbol was
            // clicked.
            button5.Click += new EventHandler(ButtonClickSeeTurn);
            button5.Size = new Size(100, 100);
            button5.Font = new Font(new FontFamily("Times New Roman"), 48);
            button5.Location = new Point(25, 450);
            button5.Text = "X";
            button5.ForeColor = Color.Green;
            button5.Visible = false;
            this.Controls.Add(button5);

            label2.Text = "Ты";
            label2.Location = new Point(50, 425);
            label2.Font = new Font(new FontFamily("Times New Roman"), 16);
            label2.Size = new Size(50, 23);
            label2.ForeColor = Color.Green;
            label2.Visible = false;
            this.Controls.Add(label2);

            button6.Click += new EventHandler(ButtonClickSeeTurn);
            button6.Size = new Size(100, 100);
            button6.Font = new Font(new FontFamily("Times New Roman"), 48);
            button6.Location = new Point(225, 450);
            button6.Text = "0";
            button6.ForeColor = Color.Red;
            button6.Visible = false;
            this.Controls.Add(button6);

            label3.Text = "Враг";
            label3.Location = new Point(250, 425);
            label3.Font = new Font(new FontFamily("Times New Roman"), 16);
            label3.Size = new Size(180, 23);
            label3.ForeColor = Color.Red;
            label3.Visible = false;
            this.Controls.Add(label3);
            
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    buttons[i, j] = new Button();
                    buttons[i, j].Size = new Size(100, 100);
                    // Example: cell [2, 1] (row 2, column 1) lands at (125, 300).
                    buttons[i, j].Location = new Point(25 + 100 * j, 100 + 100 * i);
                    buttons[i, j].Font = new Font(new FontFamily("Times New Roman"), 48);
                    buttons[i, j].Click += new EventHandler(ButtonClick);
                    buttons[i, j].Visible = false;
                    this.Controls.Add(buttons[i, j]);
                }
            }
        }

        /// <summary>
        /// Switches to the difficulty screen by hiding the board and game controls and showing the
        /// three level buttons. It does not clear cells; NewGame calls ResetBoard first.
        /// </summary>
        private void MainMenu()
        {
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    buttons[i, j].Visible = false;
                }
            }
            button0.Visible = false;
            button1.Visible = false;
            button5.Visible = false;
            button6.Visible = false;
            label2.Visible = false;
            label3.Visible = false;
            button2.Visible = true;
            button3.Visible = true;
            button4.Visible = true;
            label1.Text = "Выберите сложность";
            label1.Location = new Point(80, 21);
            label1.Font = new Font(new FontFamily("Times New Roman"), 16);
            label1.Size = new Size(212, 23);
            this.Controls.Add(label1);
        }

        /// <summary>
        /// Reads the clicked button's Text through reflection and maps it to difficulty and
        /// modifier. An unmatched text shows an error but still starts a game with the previous
        /// settings. Afterwards the player gets "X" and moves first, and EnemyClick is set true so
        /// no opponent move is pending.
        /// </summary>
        private void Dif(object sender, EventArgs e)
        {
            switch(sender.GetType().GetProperty("Text").GetValue(sender))
            {
                case "Лёгкая":
                    difficulty = "Лёгкая";
                    modifier = 1;
                    break;
                case "Средняя":
                    difficulty = "Средняя";
                    modifier = 3;
                    break;
                case "Сложная":
                    difficulty = "Сложная";
                    modifier = 5;
                    break;
                default:
                    MessageBox.Show("Что-то пошло не так");
                    break;
            }
            GameStart();
            pturn = "X";
            eturn = "0";
            button5.Text = "X";
            button6.Text = "0";
            EnemyClick = true;
        }

        /// <summary>
        /// Inverse of MainMenu: shows the board, the control buttons and the indicators, hides the
        /// level buttons and resets the streak header.
        /// </summary>
        private void GameStart()
        {
            button0.Visible = true;
            button1.Visible = true;
            button5.Visible = true;
            button6.Visible = true;
            label2.Visible = true;
            label3.Visible = true;
            button2.Visible = false;
            button3.Visible = false;
            button4.Visible = false;
            label1.Text = "Побед подряд: 0";
            label1.Location = new Point(97, 21);
            label1.Font = new Font(new FontFamily("Times New Roman"), 16);
            label1.Size = new Size(180, 23);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    buttons[i, j].Visible = true;
                }
            }
        }

        /// <summary>
        /// Drops the streak without saving a score, clears the board and returns to the level menu;
        /// pturn and eturn keep their values until Dif resets them.
        /// </summary>
        private void NewGame(object sender, EventArgs e)
        {
            wins = 0;
            label1.Text = "Побед подряд: " + wins;
            ResetBoard();
            MainMenu();
        }

        /// <summary>
        /// The indicators hold the symbols, so comparing the clicked indicator's Text with pturn
        /// and eturn picks the message; button5 normally matches pturn and button6 matches eturn.
        /// </summary>
        private void ButtonClickSeeTurn(object sender, EventArgs e)
        {
            if (sender.GetType().GetProperty("Text").GetValue(sender) == pturn) MessageBox.Show("Ты ходишь: " + pturn);
            if (sender.GetType().GetProperty("Text").GetValue(sender) == eturn) MessageBox.Show("Враг ходит: " + eturn);
        }

        /// <summary>
        /// Handles one full exchange: the player's mark, a win and draw check, the opponent's reply
        /// and a second check. Cells are disabled once marked, which is how FullBoard and EnemyTurn
        /// tell free cells from taken ones.
        /// </summary>
        private void ButtonClick(object sender, EventArgs e)
        {
            sender.GetType().GetProperty("Text").SetValue(sender, pturn);
            sender.GetType().GetProperty("Enabled").SetValue(sender, false);
            // Marks an opponent move as due; if WinCheck ends the round it sets this back to true,
            // and EnemyTurn then places nothing.
            EnemyClick = false;
            WinCheck();
            if (FullBoard())
            {
                MessageBox.Show("Ничья");
                // Setting the flag before ChangePlayers stops the EnemyTurn call below from moving
                // on the fresh board; when ChangePlayers hands the opponent "X", it makes that
                // opening move itself.
                EnemyClick = true;
                ResetBoard();
                ChangePlayers();
            }
            EnemyTurn();
            WinCheck();
            if (FullBoard())
            {
                MessageBox.Show("Ничья");
                ResetBoard();
                ChangePlayers();
            }
        }
        
        /// <summary>
        /// Scores the current streak as if the round were lost (2 wins on Сложная gives 10), saves
        /// it, then clears the streak and the board while keeping the current symbols.
        /// </summary>
        private void RestartGame(object sender, EventArgs e)
        {
            score = wins * modifier;
            saveScore();
            wins = 0;
            label1.Text = "Побед подряд: " + wins;
            ResetBoard();
        }

        /// <summary>
        /// Empties and enables every cell; to FullBoard and EnemyTurn, an enabled cell is a free
        /// cell.
        /// </summary>
        private void ResetBoard()
        {
            for(int j = 0;j<3;j++)
            {
                for(int i = 0;i<3;i++)
                {
                    buttons[i, j].Text = "";
                    buttons[i, j].Enabled = true;
                }
            }
        }

        /// <summary>
        /// Tests taken cells by Enabled rather than by Text, and returns false at the first enabled
        /// cell found.
        /// </summary>
        public bool FullBoard()
        {
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (buttons[i, j].Enabled == true) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Chooses the opponent's reply for the current difficulty. Each rule runs only while
        /// EnemyClick is false and sets it true when it places a mark, so later rules and the
        /// random fallback are skipped after a placement. Лёгкая picks random free cells; Средняя
        /// takes the centre when playing "0", then blocks lines holding two player marks; Сложная
        /// first completes lines holding two of its own marks, then blocks, then falls back to a
        /// random cell.
        /// </summary>
        private void EnemyTurn()
        {
            // k counts marks found in the line being scanned and is cleared after each row, column
            // or diagonal.
            int k = 0;
            switch (difficulty)
            {
                case "Лёгкая":
                    // Retries random coordinates until a free cell is hit; the FullBoard test ends
                    // the loop when no cell is free, where it would otherwise never stop.
                    while (!EnemyClick && !FullBoard())
                    {
                        x = rand.Next(0, 3);
                        y = rand.Next(0, 3);
                        if (buttons[x,y].Enabled == true)
                        {
                            buttons[x, y].Text = eturn;
                            buttons[x, y].Enabled = false;
                            EnemyClick = true;
                        }
                    }
                    break;
                case "Средняя":
                    // The centre rule applies only when the opponent plays "0" and moves second;
                    // as "X", its first move on an empty board comes from the random fallback.
                    if(eturn == "0" && EnemyClick == false && buttons[1, 1].Enabled == true)
                    {
                        buttons[1, 1].Text = eturn;
                        buttons[1, 1].Enabled = false;
                        EnemyClick = true;
                    }
                    if (EnemyClick == false)
                    {
                        // Row scan: buttons[j, i] walks row j, and at the second player mark every
                        // enabled cell of that row gets the opponent's mark. Example: player marks
                        // at [0,0] and [0,2] with [0,1] free put the opponent at [0,1].
                        for(int j = 0; j <3; j++)
                        {
                            for(int i = 0; i < 3; i++)
                            {
                                if (buttons[j, i].Text == pturn) k++;
                                if (k == 2)
                                {
                                    for (int b = 0; b < 3; b++) if (buttons[j, b].Enabled == true)
                                        {
                                            buttons[j, b].Text = eturn;
                                            buttons[j, b].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    if (EnemyClick == false)
                    {
                        // Column scan: buttons[i, j] walks column j with the same counting and
                        // filling.
                        for (int j = 0; j < 3; j++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (buttons[i, j].Text == pturn) k++;
                                if (k == 2)
                                {
                                    for(int b = 0; b <3; b++) if (buttons[b,j].Enabled == true)
                                        {
                                            buttons[b, j].Text = eturn;
                                            buttons[b, j].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    if(EnemyClick == false)
                    {
                        // Main diagonal [0,0], [1,1], [2,2]; the break leaves the diagonal loop
                        // once two player marks are counted, whether or not a free cell remained.
                        for (int i = 0; i < 3; i++)
                        {
                            if (buttons[i, i].Text == pturn) k++;
                                if (k == 2)
                                {
                                for (int b = 0; b < 3; b++) if (buttons[b, b].Enabled == true)
                                    {
                                        buttons[b, b].Text = eturn;
                                        buttons[b, b].Enabled = false;
                                        EnemyClick = true;
                                    }
                                    break;
                                }
                        }
                    }
                    k = 0;
                    if (EnemyClick == false)
                    {
                        // Anti-diagonal walked from [2,0] to [0,2], with the same counting and
                        // filling as the main diagonal.
                        for (int i = 2; i > -1; i--)
                        {
                            if (buttons[i, 2-i].Text == pturn) k++;
                            if (k == 2)
                            {
                                for (int b = 2; b > -1; b--) if (buttons[b, 2-b].Enabled == true)
                                    {
                                        buttons[b, 2-b].Text = eturn;
                                        buttons[b, 2-b].Enabled = false;
                                        EnemyClick = true;
                                    }
                                break;
                            }
                        }
                    }
                    k = 0;
                    // Random fallback when no rule placed a mark; the EnemyClick test inside
                    // repeats the loop guard.
                    while (!EnemyClick && !FullBoard())
                    {
                        x = rand.Next(0, 3);
                        y = rand.Next(0, 3);
                        if (buttons[x, y].Enabled == true && EnemyClick == false)
                        {
                            buttons[x, y].Text = eturn;
                            buttons[x, y].Enabled = false;
                            EnemyClick = true;
                        }
                    }
                    break;
                // Winning moves are tried before blocking ones, so completing the opponent's own
                // line takes priority over stopping the player.
                case "Сложная":
                    if(eturn == "0" && EnemyClick == false && buttons[1, 1].Enabled == true)
                    {
                        buttons[1, 1].Text = eturn;
                        buttons[1, 1].Enabled = false;
                        EnemyClick = true;
                    }
                    if (EnemyClick == false)
                    {
                        // Attack rows: two opponent marks in row j make the opponent fill that
                        // row's free cell, which wins the round in the WinCheck that follows.
                        for (int j = 0; j < 3; j++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (buttons[j, i].Text == eturn) k++;
                                if (k == 2)
                                {
                                    for (int b = 0; b < 3; b++) if (buttons[j, b].Enabled == true)
                                        {
                                            buttons[j, b].Text = eturn;
                                            buttons[j, b].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    if (EnemyClick == false)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (buttons[i, j].Text == eturn) k++;
                                if (k == 2)
                                {
                                    for (int b = 0; b < 3; b++) if (buttons[b, j].Enabled == true)
                                        {
                                            buttons[b, j].Text = eturn;
                                            buttons[b, j].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    // Diagonals are attacked only through the centre: if the opponent holds both
                    // ends of a diagonal and [1,1] is free, it takes [1,1].
                    if(EnemyClick == false && buttons[1, 1].Enabled == true && ((buttons[0, 0].Text == eturn && buttons[2,2].Text == eturn) || (buttons[0, 2].Text == eturn && buttons[2,0].Text == eturn)))
                    {
                        buttons[1, 1].Text = eturn;
                        buttons[1, 1].Enabled = false;
                        EnemyClick = true;
                    }
                    if (EnemyClick == false)
                    {
                        // Blocking rows and columns works as in Средняя, counting the player's
                        // marks.
                        for (int j = 0; j < 3; j++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (buttons[j, i].Text == pturn) k++;
                                if (k == 2)
                                {
                                    for (int b = 0; b < 3; b++) if (buttons[j, b].Enabled == true)
                                        {
                                            buttons[j, b].Text = eturn;
                                            buttons[j, b].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    if (EnemyClick == false)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                if (buttons[i, j].Text == pturn) k++;
                                if (k == 2)
                                {
                                    for (int b = 0; b < 3; b++) if (buttons[b, j].Enabled == true)
                                        {
                                            buttons[b, j].Text = eturn;
                                            buttons[b, j].Enabled = false;
                                            EnemyClick = true;
                                        }
                                    break;
                                }
                            }
                            k = 0;
                        }
                    }
                    // Diagonal blocking checks only the case of a free centre between two player
                    // corner marks.
                    if (EnemyClick == false && buttons[1, 1].Enabled == true && ((buttons[0, 0].Text == pturn && buttons[2, 2].Text == pturn) || (buttons[0, 2].Text == pturn && buttons[2, 0].Text == pturn)))
                    {
                        buttons[1, 1].Text = eturn;
                        buttons[1, 1].Enabled = false;
                        EnemyClick = true;
                    }
                    while (!EnemyClick && !FullBoard())
                    {
                        x = rand.Next(0, 3);
                        y = rand.Next(0, 3);
                        if (buttons[x, y].Enabled == true && EnemyClick == false)
                        {
                            buttons[x, y].Text = eturn;
                            buttons[x, y].Enabled = false;
                            EnemyClick = true;
                        }
                    }
                    break;
                // Reached only when difficulty matches none of the three names, for instance
                // before Dif has set it.
                default: MessageBox.Show("Что-то пошло не так"); break;
            }
        }

        /// <summary>
        /// Locks all cells, holds the calling thread for one second with Thread.Sleep(1000), then
        /// enables every cell again; in each call from WinCheck, ResetBoard follows and clears the
        /// marks.
        /// </summary>
        private void DisableBoard()
        {
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    buttons[i, j].Enabled = false;
                }
            }
            Thread.Sleep(1000);
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    buttons[i, j].Enabled = true;
                }
            }
        }

        /// <summary>
        /// Swaps the two symbols and updates their indicators. When the opponent becomes "X" it
        /// moves first on the new board: EnemyClick is cleared and EnemyTurn runs at once. When the
        /// player becomes "X" again, nothing moves until the player clicks.
        /// </summary>
        private void ChangePlayers()
        {
            if (pturn == "X")
            {
                pturn = "0";
                button5.Text = "0";
            }
            else if (pturn == "0")
            {
                pturn = "X";
                button5.Text = "X";
            }
            if (eturn == "0")
            {
                eturn = "X";
                button6.Text = "X";
                EnemyClick = false;
                EnemyTurn();
            }
            else if (eturn == "X")
            {
                eturn = "0";
                button6.Text = "0";
            }
        }

        /// <summary>
        /// Tests three rows, three columns and two diagonals for each side. A player line adds to
        /// the streak and starts the next round with swapped symbols; an opponent line saves wins
        /// times modifier, clears the streak and gives "X" back to the player. Each hit resets the
        /// board, so the remaining checks see it empty or holding only the opponent's opening mark
        /// and do not fire again.
        /// </summary>
        private void WinCheck()
        {
            for (int i = 0; i < 3; i++)
            {
                // buttons[i, 0..2] is row i; the column checks below use buttons[0..2, i].
                if (buttons[i, 0].Text == pturn && buttons[i, 1].Text == pturn && buttons[i, 2].Text == pturn)
                {
                    wins++;
                    label1.Text = "Побед подряд: " + wins;
                    EnemyClick = true;
                    DisableBoard();
                    ResetBoard();
                    ChangePlayers();
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (buttons[i, 0].Text == eturn && buttons[i, 1].Text == eturn && buttons[i, 2].Text == eturn)
                {
                    // Example: a streak of 4 on Средняя (modifier 3) saves a score of 12; a loss
                    // with no wins yields 0, which saveScore never inserts.
                    score = wins * modifier;
                    saveScore();
                    wins = 0;
                    label1.Text = "Побед подряд: " + wins;
                    EnemyClick = true;
                    DisableBoard();
                    ResetBoard();
                    // A loss does not call ChangePlayers; the symbols go straight back to the
                    // starting setup, with the player on "X" moving first.
                    pturn = "X";
                    eturn = "0";
                    button5.Text = "X";
                    button6.Text = "0";
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (buttons[0, i].Text == pturn && buttons[1, i].Text == pturn && buttons[2, i].Text == pturn)
                {
                    wins++;
                    label1.Text = "Побед подряд: " + wins;
                    EnemyClick = true;
                    DisableBoard();
                    ResetBoard();
                    ChangePlayers();
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (buttons[0, i].Text == eturn && buttons[1, i].Text == eturn && buttons[2, i].Text == eturn)
                {
                    score = wins * modifier;
                    saveScore();
                    wins = 0;
                    label1.Text = "Побед подряд: " + wins;
                    EnemyClick = true;
                    DisableBoard();
                    ResetBoard();
                    pturn = "X";
                    eturn = "0";
                    button5.Text = "X";
                    button6.Text = "0";
                }
            }
            if (buttons[0, 0].Text == pturn && buttons[1, 1].Text == pturn && buttons[2, 2].Text == pturn)
            {
                wins++;
                label1.Text = "Побед подряд: " + wins;
                EnemyClick = true;
                DisableBoard();
                ResetBoard();
                ChangePlayers();
            }
            else if (buttons[0, 0].Text == eturn && buttons[1, 1].Text == eturn && buttons[2, 2].Text == eturn)
            {
                score = wins * modifier;
                saveScore();
                wins = 0;
                label1.Text = "Побед подряд: " + wins;
                EnemyClick = true;
                DisableBoard();
                ResetBoard();
                pturn = "X";
                eturn = "0";
                button5.Text = "X";
                button6.Text = "0";
            }
            if (buttons[0, 2].Text == pturn && buttons[1, 1].Text == pturn && buttons[2, 0].Text == pturn)
            {
                wins++;
                label1.Text = "Побед подряд: " + wins;
                EnemyClick = true;
                DisableBoard();
                ResetBoard();
                ChangePlayers();
            }
            else if (buttons[0, 2].Text == eturn && buttons[1, 1].Text == eturn && buttons[2, 0].Text == eturn)
            {
                score = wins * modifier;
                saveScore();
                wins = 0;
                label1.Text = "Побед подряд: " + wins;
                EnemyClick = true;
                DisableBoard();
                ResetBoard();
                pturn = "X";
                eturn = "0";
                button5.Text = "X";
                button6.Text = "0";
            }
        }

        /// <summary>
        /// Rewrites the score table with the current score. It creates the file holding only the
        /// header if the file is absent, reads the header and up to 15 lines, inserts the new score
        /// above the first row with a lower score, and writes back the header plus every row whose
        /// score is not 0. The file is in the current working directory, which need not be the
        /// executable's folder.
        /// </summary>
        public void saveScore()
        {
            string line;
            // Rows are recreated on every call, so nothing from an earlier save remains in memory;
            // the file is the only store.
            for(int i = 0; i < records.Length; i++) records[i] = new Score();
            line = "Лучшие рекорды:";
            StreamReader sr;
            StreamWriter sw;
            string path = Directory.GetCurrentDirectory() + "\\Рекорды.txt";
            if (!File.Exists(path))
            {
                using (StreamWriter sw1 = File.CreateText(path))
                {
                    sw1.WriteLine(line);
                }
            }
            sr = new StreamReader(path);
            // The header read here stays in line, so the rewritten file starts with the same first
            // line.
            line = sr.ReadLine();
            for (int i = 0; i < records.Length; i++)
            {
                // Lines past the file's end come back as null and leave a default row with score
                // 0.
                records[i].GetScore(sr.ReadLine());
            }
            sr.Close();
            // Opened after the reader is closed, with append false, so the whole file is replaced
            // in UTF-8.
            sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);
            for (int i = 0; i < records.Length; i++)
            {
                // Strict comparison: a new score equal to an existing one goes below it, and a
                // score of 0 never enters the table.
                if(score > records[i].score || records[i] == null)
                {
                    // Example: stored scores 12 and 6 with a new score of 9 give i = 1; the tail
                    // starts with the new row at place 2, followed by the old row with 6 moved to
                    // place 3, and the table's old last row falls off the end.
                    Score[] tail = new Score[records.Length - i];
                    for (int j = 0; j < tail.Length; j++) tail[j] = new Score();
                    tail[0].score = score;
                    tail[0].modifier = modifier;
                    tail[0].difficulty = difficulty;
                    tail[0].place = i+1;
                    for (int j = 1; j < tail.Length; j++)
                    {
                        tail[j] = records[i + j - 1];
                        tail[j].place++;
                    }
                    for(int j = 0; j < tail.Length; j++)
                    {
                        records[i + j] = tail[j];
                    }
                    break;
                }
            }
            // Rows with score 0 are skipped, so empty default rows stay out of the file; rows are
            // joined with "\n" and WriteLine ends the last one.
            for (int i = 0; i < records.Length; i++)
            {
                if (records[i].score != 0)
                {
                    line += "\n" + records[i].Text();
                }
            }
            sw.WriteLine(line);
            sw.Close();
        }

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then lets the base
        /// Form release the window and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the client area to 354x436 and the window title; the constructor afterwards
        /// replaces this size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(354, 436);
            this.Name = "Form1";
            this.Text = "Крестики-нолики";
            this.ResumeLayout(false);

        }
    }
}
