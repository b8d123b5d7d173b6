/*
 * Tests the Tetris game end to end: each test starts a real Game1 for one frame, then uses
 * reflection to reach its private fields and protected Update so it can set up the well, advance
 * time and check the result. Some tests build a separate Grid on the game and call Mover,
 * Rotacionar and CairDireto directly. Others change the game's own grid and pieces, so that
 * landing, line clearing, scoring and game over all run through Update.
 */
using System;
using System.Reflection;
using BlackboardTetris;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Every test opens a real game window; one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlackboardTetris.Tests
{
    /// <summary>
    /// One test for each job of the game, run through Game1 as Program starts it. Game1 keeps its
    /// state private and Update protected, so they are reached by reflection.
    /// </summary>
    public class GameTests
    {
        static Game1 StartGame()
        {
            Game1 game = new Game1();
            // RunOneFrame runs start-up and one frame, so content is loaded and a current piece
            // exists before any test reads them.
            game.RunOneFrame();
            return game;
        }

        static T Get<T>(object o, string name)
        {
            // GetField only finds non-public instance fields declared on the runtime type, and a
            // wrong name makes it return null, so the call throws.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Set(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        static void Update(Game1 game, int ms)
        {
            // Only the elapsed span carries the milliseconds, and total game time stays zero.
            typeof(Game1).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(game, new object[] { new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms)) });
        }

        [Fact]
        public void StartLoadsContentAndWritesTheCurrentPieceIntoTheGrid()
        {
            using Game1 game = StartGame();
            Grid grid = Assert.Single(game.Components, c => c is Grid) as Grid;
            Assert.NotNull(game.TexturaBloco);
            Assert.NotNull(Get<SpriteFont>(game, "font"));

            Peca peca = Get<Peca>(game, "pecaAtual");
            // The field holds an array reference, so the test reads and writes the grid's own
            // cells.
            Color[,] cells = Get<Color[,]>(grid, "blocos");
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    if (peca.Blocos[i, j] != 0)
                        Assert.Equal(peca.Cor, cells[peca.X + i, peca.Y + j]);
        }

        [Fact]
        public void PieceFallsOneRowEachFallInterval()
        {
            using Game1 game = StartGame();
            Peca peca = Get<Peca>(game, "pecaAtual");
            int y = peca.Y;
            int interval = 1000 / (Get<int>(game, "level") + 1);

            // This brings the fall clock to one millisecond short of the next interval. For
            // example, with level 1 the interval is 500, and from elapsedGameMs 0 this step is
            // 499.
            Update(game, interval - 1 - Get<int>(game, "elapsedGameMs") % interval);
            Assert.Equal(y, peca.Y);
            Update(game, 1);
            Assert.Equal(y + 1, peca.Y);
        }

        [Fact]
        public void MoverShiftsOneColumnAndStopsAtFilledCellsAndWalls()
        {
            using Game1 game = StartGame();
            Grid grid = new Grid(game);
            Peca blocker = new Peca(0);
            // The asserts below show the piece stays at X 3 when moved right, so the blocker at X
            // 5 leaves it no room.
            blocker.X = 5;
            grid.addPeca(blocker);
            Peca peca = new Peca(0);
            grid.addPeca(peca);

            grid.Mover(1, 0, peca);
            Assert.Equal(3, peca.X);
            grid.Mover(-1, 0, peca);
            Assert.Equal(2, peca.X);
            // From X 2 the piece stops at -1, where its leftmost cell is in column 0 and the grid
            // holds its cyan color.
            for (int i = 0; i < 5; i++)
                grid.Mover(-1, 0, peca);
            Assert.Equal(-1, peca.X);
            Assert.Equal(Color.Cyan, Get<Color[,]>(grid, "blocos")[0, 1]);
        }

        [Fact]
        public void RotacionarTurnsAQuarterAndUndoesATurnThatCollides()
        {
            using Game1 game = StartGame();
            Grid grid = new Grid(game);
            Peca peca = new Peca(1);
            grid.addPeca(peca);
            int[,] vertical = { { 0, 0, 0, 0 }, { 1, 1, 1, 1 }, { 0, 0, 0, 0 }, { 0, 0, 0, 0 } };
            int[,] horizontal = { { 0, 1, 0, 0 }, { 0, 1, 0, 0 }, { 0, 1, 0, 0 }, { 0, 1, 0, 0 } };

            // This pushes the vertical bar against the left wall, where turning it flat would
            // cross the wall, so Rotacionar undoes the turn.
            for (int i = 0; i < 5; i++)
                grid.Mover(-1, 0, peca);
            grid.Rotacionar(peca);
            Assert.Equal(vertical, peca.Blocos);

            // One column further right, the flat layout fits and the turn is kept.
            grid.Mover(1, 0, peca);
            grid.Rotacionar(peca);
            Assert.Equal(horizontal, peca.Blocos);
        }

        [Fact]
        public void CairDiretoRestsOnTheFloorAndOnFilledCells()
        {
            using Game1 game = StartGame();
            Grid grid = new Grid(game);
            Peca first = new Peca(1);
            grid.addPeca(first);
            grid.CairDireto(first);
            // The bar fills rows 16 to 19 on the floor, and the second bar rests on it at rows 12
            // to 15.
            Assert.Equal(16, first.Y);

            Peca second = new Peca(1);
            grid.addPeca(second);
            grid.CairDireto(second);
            Assert.Equal(12, second.Y);
        }

        [Theory]
        [InlineData(new[] { 19 }, 40)]
        [InlineData(new[] { 16, 18 }, 100)]
        [InlineData(new[] { 16, 17, 19 }, 300)]
        [InlineData(new[] { 16, 17, 18, 19 }, 1200)]
        public void LandingClearsFullRowsScoresAndBringsTheNextPiece(int[] fullRows, int points)
        {
            using Game1 game = StartGame();
            Grid grid = Get<Grid>(game, "grid");
            Color[,] cells = Get<Color[,]>(grid, "blocos");
            // This clears the spawned piece's cells so they don't block the bar or fill rows.
            grid.LimparArea(Get<Peca>(game, "pecaAtual"));
            // A vertical bar in column 4, dropped to rows 16 to 19.
            Peca bar = new Peca(1);
            Set(game, "pecaAtual", bar);
            grid.CairDireto(bar);
            // Each listed row is filled except column 4, which the bar completes.
            foreach (int row in fullRows)
                for (int x = 0; x < 10; x++)
                    if (x != 4)
                        cells[x, row] = Color.Gray;
            // This marks the top row so the shift of rows can be traced.
            cells[0, 0] = Color.White;
            // With 8 lines already counted, the level rises once two or more rows clear. For
            // example, (8 + 2) / 10 + 1 = 2.
            Set(game, "totalLinhas", 8);
            Peca next = Get<Peca>(game, "pecaFutura");

            Update(game, 1000);

            int n = fullRows.Length;
            // The expected score is the base points times (level + 1) at level 1. For example,
            // three rows give 2 × 300 = 600.
            Assert.Equal((1 + 1) * points, Get<int>(game, "score"));
            Assert.Equal((8 + n) / 10 + 1, Get<int>(game, "level"));
            Assert.Same(next, Get<Peca>(game, "pecaAtual"));
            // Rows above the cleared ones move down by their count and the top row empties.
            Assert.Equal(Color.White, cells[0, n]);
            Assert.Equal(Color.Black, cells[0, 0]);
            // For rows {16, 18}, bar cells 17 and 19 shift to 18 and 19, and rows 16 and 17 take
            // the empty cells from above.
            for (int y = 16; y < 20; y++)
                Assert.Equal(y >= 16 + n ? Color.Red : Color.Black, cells[4, y]);
        }

        [Fact]
        public void NextPieceWithoutRoomEndsTheGame()
        {
            using Game1 game = StartGame();
            Grid grid = Get<Grid>(game, "grid");
            Color[,] cells = Get<Color[,]>(grid, "blocos");
            grid.CairDireto(Get<Peca>(game, "pecaAtual"));
            // This fills the block of columns 3 to 6 in the top four rows, so the next piece has
            // no room.
            for (int x = 3; x < 7; x++)
                for (int y = 0; y < 4; y++)
                    cells[x, y] = Color.Gray;

            Update(game, 1000);

            Assert.Equal("GAMEOVER!", game.Window.Title);
            // Play stops: a later fall tick leaves the well as it is.
            Color[,] ended = (Color[,])cells.Clone();
            Update(game, 1000);
            Assert.Equal(ended, cells);
        }
    }
}
