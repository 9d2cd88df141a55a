// Reads the code in a picture of checkcode.aspx, as a visitor reads it off the page. Built with mcs
// and run under Mono, whose System.Drawing draws text as the page does: it draws the code again one
// more character at a time, with the page's font and place, and keeps the character whose drawing
// fits the picture best. Usage: mono ReadCode.exe picture.png
using System;
using System.Drawing;

class ReadCode
{
    const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    static void Main(string[] args)
    {
        string code = "";
        using (Bitmap picture = new Bitmap(args[0]))
        using (Font font = new Font("DejaVu Sans", 14, FontStyle.Bold))
        {
            for (int i = 0; i < (picture.Width - 10) / 15; i++)
            {
                char best = '?';
                int bestScore = int.MinValue;
                foreach (char c in Chars)
                {
                    int score = Score(picture, font, code + c);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        best = c;
                    }
                }
                code += best;
            }
        }
        Console.Write(code);
    }

    // Left of the drawing's last inked column: ink both have, less twice the ink only one has.
    static int Score(Bitmap picture, Font font, string text)
    {
        using (Bitmap drawn = new Bitmap(picture.Width, picture.Height))
        using (Graphics g = Graphics.FromImage(drawn))
        {
            g.Clear(Color.White);
            g.DrawString(text, font, Brushes.DarkBlue, 3, 2);
            int right = 0;
            for (int x = 0; x < drawn.Width; x++)
                for (int y = 0; y < drawn.Height; y++)
                    if (Ink(drawn, x, y)) right = x;
            int score = 0;
            for (int x = 0; x <= right; x++)
                for (int y = 0; y < drawn.Height; y++)
                {
                    bool a = Ink(picture, x, y), b = Ink(drawn, x, y);
                    score += a && b ? 1 : a != b ? -2 : 0;
                }
            return score;
        }
    }

    static bool Ink(Bitmap bitmap, int x, int y)
    {
        return bitmap.GetPixel(x, y).GetBrightness() < 0.6f;
    }
}
