/*
 * A 10-by-20 well of cell colors in which Color.Black means empty. The falling piece is written
 * into the same array as the settled blocks, so each move follows one pattern. LimparArea first
 * clears the piece's cells, Colisao tests the shifted position, and addPeca writes the piece back
 * at wherever it ended up. RemoverLinhas collapses full rows after a piece lands, and Draw paints
 * every non-black cell as a tinted block.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlackboardTetris
{
    public class Grid : DrawableGameComponent
    {
        

        /// <summary>
        /// Indexed [column, row], with row 0 at the top of the well.
        /// </summary>
        Color[,] blocos;
        SpriteBatch sp;
        Texture2D bloco;
        Texture2D grid;

        int width = 10;
        int height = 20;
        

        public Grid(Game game) : base(game)
        {
            sp = new SpriteBatch(game.GraphicsDevice);
            bloco = game.Content.Load<Texture2D>("block");
            grid = game.Content.Load<Texture2D>("grid_tetris");

            blocos = new Color[width, height];
            for(int i = 0; i < width; i++)
                for (int j = 0; j < height; j++)
                    blocos[i, j] = Color.Black;
        }
        /// <summary>
        /// Writes only the mask cells equal to 1 and does no bounds check, so the piece's position
        /// must already have passed Colisao.
        /// </summary>
        public void addPeca (Peca p)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (p.Blocos[i, j] == 1)
                    {
                        blocos[p.X + i, p.Y + j] = p.Cor;
                    }
                }
            }
        }

        /// <summary>
        /// Tests the piece as if shifted by (x, y) without moving it. Because a written piece's own
        /// cells are not black, callers clear it with LimparArea first or it would collide with
        /// itself. Example: Y=18 with a block in mask row 1 and y=1 gives row 20, which is at least
        /// height, so this returns true.
        /// </summary>
        public bool Colisao(int x, int y, Peca p)
        {
            for(int i=0; i<4; i++)
            {
                for(int j=0; j<4; j++)
                {
                    if (p.Blocos[i, j]!=0)
                    {
                        // Lado direito/esquerdo do grid
                        if (((p.X + i + x) < 0) || ((p.X + i + x) >= width)) return true;
                        // Parte de baixo do grid
                        if ((p.Y + j + y) >= height) return true;
                        // Tile preenchido
                        if (blocos[p.X + i + x, p.Y + j + y] != Color.Black) return true;
                    }
                }
            }
            return false;
        }

        public void Rotacionar(Peca p)
        {
            // Keeps the old mask so that a blocked rotation can be undone by putting this array
            // back.
            int [,] blocosTemp = new int[4,4];
            for(int i=0; i<4; i++)
            {
                for(int j=0; j<4; j++)
                {
                    blocosTemp[i,j] = p.Blocos[i,j];
                }
            }

            this.LimparArea(p);

            for(int i=0; i<4; i++)
            {
                for(int j = 0; j<4; j++)
                {
                    // New cell [i, j] takes old cell [j, 3-i]. For example, old [1, 0] lands at
                    // new [3, 1], which turns the shape a quarter turn inside its 4x4 box.
                    p.Blocos[i, j] = blocosTemp[j, 3- i];
                }
            }

            // If the turned shape overlaps a wall, the floor or a block, the copy is restored. The
            // piece is written back either way.
            if (this.Colisao(0, 0, p))
                p.Blocos = blocosTemp;

            addPeca(p);
        }
        /// <summary>
        /// A blocked move leaves X and Y unchanged but still writes the piece back, so it acts as a
        /// no-op.
        /// </summary>
        public void Mover (int x, int y, Peca p)
        {
            this.LimparArea(p);

            if (!Colisao(x, y, p))
            {
                p.X = p.X + x;
                p.Y = p.Y + y;
            }
            addPeca(p);
        }

        /// <summary>
        /// Rows are scanned from the top down. Shifting rows 0 to j-1 down by one does not disturb
        /// the rows still to be scanned below j, so several full rows are all caught. Row 0 empties
        /// after a shift.
        /// </summary>
        public int RemoverLinhas()
        {
            int removedLines = 0;
            for(int j=0; j<height; j++)
            {
                bool done = true;
                for (int i = 0; i<width && done; i++)
                {
                    if (blocos[i, j] == Color.Black)
                        done = false;
                }
                if (done)
                {
                    removedLines++;
                    // Copies each row from the one above it, working upward from the full row j to
                    // row 1.
                    for (int dy = j; dy > 0; dy--)
                    {
                        for (int dx = 0; dx < width; dx++)
                        {
                            blocos[dx, dy] = blocos[dx, dy - 1];
                        }
                    }
                    for (int dx = 0; dx < width; dx++)
                        blocos[dx, 0] = Color.Black;
                    
                }
            }
            return removedLines;
        }

        /// <summary>
        /// Blanks only mask cells that lie inside the columns and above the floor.
        /// </summary>
        public void LimparArea(Peca p )
        {
            for(int x=0; x<4;x++)
            {
                for(int y=0; y<4;y++)
                {
                    if(p.Blocos[x,y]!= 0)
                    {
                        if (p.X + x >= 0 && p.X + x < width && p.Y + y < height)
                            blocos[p.X + x, p.Y + y] = Color.Black;
                    }
                }
            }
        }

        /// <summary>
        /// Steps the piece down one row at a time until the next step would collide, then writes it
        /// at that row.
        /// </summary>
        public void CairDireto(Peca p)
        {
            this.LimparArea(p);
            while (!this.Colisao(0, 1, p))
            {
                p.Y += 1;
            }
            this.addPeca(p);
        }

        /// <summary>
        /// For each mask column, finds the lowest occupied row (0 if the column is empty). It
        /// returns true when that block's row equals height, or when the grid cell under the
        /// piece's own block there is not black.
        /// </summary>
        public bool ChegouFundo(Peca p)
        {
            for (int x = 0; x < 4; x++)
            {
                int y = 0;
                // Encontrar o tile mais embaixo da peça
                for (int j = 0; j < 4; j++)
                {
                    if (p.Blocos[x, j] != 0)
                    {
                        if (p.Y + j == height)
                        {
                            return true;
                        }
                        y = j;
                    }
                }
                if (blocos[p.X + x, p.Y + y] != Color.Black)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The well image is drawn one pixel up and to the left of the cell origin at (20, 20).
        /// Cell (i, j) goes to (20+10i, 20+10j), so (9, 19) is drawn at (110, 210).
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            int x = 20;
            int y = 20;

            sp.Begin();

            sp.Draw(grid, new Vector2(x-1,y-1), Color.White);

            for (int i=0; i<width;i++)
            {
                for (int j=0; j<height;j++)
                {
                    if (blocos[i,j] != Color.Black)
                        sp.Draw(bloco, new Vector2(x + i * 10, y + j * 10), blocos[i, j]);
                }
            }
            sp.End();
            base.Draw(gameTime);
        }

        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }
    }
}
