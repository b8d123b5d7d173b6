/*
 * Holds one falling piece: the well position of its 4x4 mask's top-left corner, the mask itself
 * with 1 for each filled cell, and its color. The constructor picks one of seven masks and colors
 * from a number from 0 to 6. Any other number leaves the mask all zeros and the color at its
 * default value. Blocos returns the live array, so Grid writes rotated cells straight into it and
 * can swap in a saved array through the setter.
 */
using Microsoft.Xna.Framework;

namespace BlackboardTetris
{
    public class Peca
    {
        int x;
        int y;

        int[,] blocos;
        Color cor;
        
        //Cria a figura da peça
        public Peca(int rd)
        {
            // Column 3 places the 4-wide box over columns 3 to 6 of a 10-column well.
            x = 3;
            y = 0;

            blocos = new int[4,4];

            // Masks are indexed [column, row]. Case 1, for example, fills column 1 in rows 0 to 3,
            // which makes a vertical line of four cells.
            switch (rd)
            {
                case 0:
                    blocos[1,1] = 1;
                    blocos[1,2] = 1;
                    blocos[2,1] = 1;
                    blocos[2,2] = 1;
                    cor = Color.Cyan;
                    break;
                case 1:
                    blocos[1,0] = 1;
                    blocos[1,1] = 1;
                    blocos[1,2] = 1;
                    blocos[1,3] = 1;
                    cor = Color.Red;
                    break;
                case 2:
                    blocos[2, 1] = 1;
                    blocos[0, 2] = 1;
                    blocos[1, 2] = 1;
                    blocos[2, 2] = 1;
                    cor = Color.Yellow;
                    break;
                case 3:
                    blocos[0, 1] = 1;
                    blocos[0, 2] = 1;
                    blocos[1, 2] = 1;
                    blocos[2, 2] = 1;
                    cor = Color.Magenta;
                    break;
                case 4:
                    blocos[1, 1] = 1;
                    blocos[1, 2] = 1;
                    blocos[2, 0] = 1;
                    blocos[2, 1] = 1;
                    cor = Color.Green;
                    break;
                case 5:
                    blocos[1, 1] = 1;
                    blocos[1, 2] = 1;
                    blocos[2, 2] = 1;
                    blocos[2, 3] = 1;
                    cor = Color.Blue;
                    break;
                case 6:
                    blocos[0, 1] = 1;
                    blocos[1, 0] = 1;
                    blocos[1, 1] = 1;
                    blocos[1, 2] = 1;
                    cor = Color.LightGray;
                    break;
            }
        }


        //Propriedades Peça
        public int[,] Blocos
        {
            get
            {
                return blocos;
            }
            set
            {
                blocos = value;
            }
        }
        public Color Cor
        {
            get
            {
                return cor;
            }
        }
        public int X 
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }
    }
}
