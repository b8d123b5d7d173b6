using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace BlackboardTetris
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// One shared generator. Next(7) yields 0 to 6, matching the cases in Peca.
        /// </summary>
        static readonly Random random = new Random();

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Peca pecaAtual;
        Peca pecaFutura;
        Grid grid;
        Texture2D texturaBloco;

        Texture2D nextBackground;
        SpriteFont font;

        Vector2 nextPosition;
        Vector2 infoPosition;



        int elapsedGameMs = 0;
        int level = 1;
        int score = 0;
        int totalLinhas = 0;
        bool needShape = false;
        bool gameOver = false;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            graphics.PreferredBackBufferWidth = 320;
            graphics.PreferredBackBufferHeight = 240;
            graphics.ApplyChanges();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            pecaAtual = new Peca(random.Next(7));
            pecaFutura = new Peca(random.Next(7));

            //Carrega as texturas do grid e dos blocos da peça.
            grid = new Grid(this);
            // The current piece lives in the grid as coloured cells. Each move clears these cells
            // and writes them again.
            grid.addPeca(pecaAtual);
            Components.Add(grid);
            texturaBloco = Content.Load<Texture2D>("block");

            //Carrega o fundo do next e a fonte de desenho da pontuação
            font = Content.Load<SpriteFont>("font");
            nextBackground = Content.Load<Texture2D>("bg_next");


            // Criar retângulo que contém a peça futura e sua info abaixo
            nextPosition = new Vector2(180, 20);
            infoPosition = new Vector2(180, 140);

            base.LoadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Ticks fire when elapsed time crosses a multiple of an interval. Comparing quotients
            // before and after adding this frame's time allows at most one step per interval,
            // whatever the frame length.
            int oldElapsed = this.elapsedGameMs;
            this.elapsedGameMs += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Fall interval in ms: level 1 gives 1000/2 = 500, level 4 gives 200. It stays above
            // zero for every level, so the division below cannot fail.
            int timeInterval = 1000 / (this.level + 1);//Quando level aumenta, Time diminui

            int keyboardInterval = 150;
            bool forceUpdate = false;

            //Bloco que atualiza a descida das peças
            if (!gameOver && (this.elapsedGameMs / timeInterval) != (oldElapsed / timeInterval))
            {
                // Deletar as posições atuais para poder mover a peça sem gerar efeito multigrid
                this.grid.LimparArea(this.pecaAtual);
                // Runs after LimparArea, so the piece's own cells do not count as an obstacle. The
                // result is only acted on once forceUpdate is handled below.
                needShape = this.grid.Colisao(0, 1, this.pecaAtual);
                forceUpdate = true;
            }
            //Bloco que lê informações do teclado
            if ((this.elapsedGameMs / keyboardInterval) != (oldElapsed / keyboardInterval))
            { 
                // Allows the game to exit
                if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                    this.Exit();

                if (!gameOver && Keyboard.GetState().IsKeyDown(Keys.Up))
                   this.grid.Rotacionar(pecaAtual);
                if (!gameOver && Keyboard.GetState().IsKeyDown(Keys.Left))
                   this.grid.Mover(-1,0,pecaAtual);
                if (!gameOver && Keyboard.GetState().IsKeyDown(Keys.Right))
                   this.grid.Mover(1, 0, pecaAtual);
                if (Keyboard.GetState().IsKeyDown(Keys.Down))
                    forceUpdate = true;
                if (Keyboard.GetState().IsKeyDown(Keys.Space))
                    forceUpdate = true;
            }

            if (forceUpdate && !gameOver)
            {
                // Acabou a queda da peça, a adiciona no grid
                if (needShape)
                {
                    // Places the piece back into the grid after the fall tick cleared it, so
                    // RemoverLinhas sees it as settled cells.
                    this.grid.addPeca(this.pecaAtual);
                    needShape = false;
                    int numLines = this.grid.RemoverLinhas();
                    this.totalLinhas += numLines;

                    // Points scale with level + 1. A four-line clear at level 2 gives 3 * 1200 =
                    // 3600. Zero lines, and any count above four, add nothing.
                    switch(numLines)
                    {
                        case 1:
                            score += (this.level + 1) * 40;
                            break;
                        case 2:
                            score += (this.level + 1) * 100;
                            break;
                        case 3:
                            score += (this.level + 1) * 300;
                            break;
                        case 4:
                            score += (this.level + 1) * 1200;
                            break;
                    }

                    // The level is derived from total lines rather than incremented: 0 to 9 lines
                    // gives level 1, and 10 to 19 gives level 2.
                    this.level = totalLinhas / 10 + 1;
                    
                    // Trocar de peça, criar uma nova futura
                    this.pecaAtual = this.pecaFutura;
                    this.pecaFutura = new Peca(random.Next(7));

                    // A spawn overlap ends play: the piece is not placed, and from then on no fall
                    // tick or key but Escape touches the well.
                    if (this.grid.Colisao(0, 0, this.pecaAtual))
                    {
                        this.Window.Title = "GAMEOVER!";
                        gameOver = true;
                    }
                    else
                        this.grid.addPeca(pecaAtual);
                }
                else if (Keyboard.GetState().IsKeyDown(Keys.Space))
                {
                    grid.CairDireto(pecaAtual);
                }
                else
                {
                    // Atualiza a posição da peça mandando o bloco cair 1 tile
                    this.grid.Mover(0, 1, this.pecaAtual);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkGreen);

            spriteBatch.Begin();

            //Desenha fundo do bloco verde onde ficará a peça futura
            spriteBatch.Draw(nextBackground, nextPosition, Color.White);

            //Define o local onde será desenhada a peça futura
            int nextX = ((int)nextPosition.X + nextBackground.Width/ 2) - (texturaBloco.Width * 2);
            int nextY = ((int)nextPosition.Y + nextBackground.Height/2) - (texturaBloco.Width*2);

            //Desenha peça futura
            for (int x = 0; x < 4; x++)
            {
                for (int y = 0; y < 4; y++)
                {
                    if (pecaFutura.Blocos[x, y] != 0)
                        spriteBatch.Draw(texturaBloco, new Vector2(nextX + x * 10, nextY + y * 10), pecaFutura.Cor);
                }
            }
            // Mesma coisa com informações do jogo
            spriteBatch.Draw(nextBackground, infoPosition, Color.White);

            // Escreve pontuação
            spriteBatch.DrawString(font, "score", new Vector2(infoPosition.X + 15, infoPosition.Y + 7), Color.White);
            spriteBatch.DrawString(font, score.ToString(), new Vector2(infoPosition.X + 15, infoPosition.Y + 20), Color.White);


            // Mesma coisa com level do jogo
            spriteBatch.DrawString(font, "level", new Vector2(infoPosition.X + 15, infoPosition.Y + 42), Color.White);
            spriteBatch.DrawString(font, level.ToString(), new Vector2(infoPosition.X + 15, infoPosition.Y + 55), Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        public Texture2D TexturaBloco
        {
            get
            {
                return texturaBloco;
            }
        }
    }
}
