/*
 * Maps numeric states and team indices to WPF colours and brushes for display. Teams 0 to 7 each
 * get a fixed hue (red, blue, green, yellow, purple, pink, cyan, orange), and any other index,
 * including negatives, falls to a white or grey default. The team methods share those hues and
 * differ mainly in alpha: 47 for TeamBarLow, 79 for PlayerBack and 224 for PlayerBar, while the
 * eliminated variants halve each RGB channel. DarkenBrush is the only static member and blends any
 * solid brush toward black.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;

namespace _x3ex
{
    public class cColours
    {
        /// <summary>
        /// States 5, 6, 8, 10 to 13 and 18 get their own brush; every other value, including
        /// anything above 19, returns black.
        /// </summary>
        public Brush StateColour(uint State)
        {
            switch (State)
            {
                case 0: return Brushes.Black;
                case 1: return Brushes.Black;
                case 2: return Brushes.Black;
                case 3: return Brushes.Black;
                case 4: return Brushes.Black;
                case 5: return Brushes.Gray;
                case 6: return Brushes.White;
                case 7: return Brushes.Black;
                case 8: return Brushes.Yellow;
                case 9: return Brushes.Black;
                case 10: return Brushes.Red;
                case 11: return Brushes.Red;
                case 12: return Brushes.Green;
                case 13: return Brushes.Green;
                case 14: return Brushes.Black;
                case 15: return Brushes.Black;
                case 16: return Brushes.Black;
                case 17: return Brushes.Black;
                case 18: return Brushes.Blue;
                case 19: return Brushes.Black;
                
                default:
                    return Brushes.Black;
            }
        }

        
        /// <summary>
        /// Fully opaque hues; team 2 uses Lime (0, 255, 0), the same green the ARGB methods below
        /// spell out, not the darker Brushes.Green used by PlayerColour.
        /// </summary>
        public Color TeamBarHigh(int Team) 
        {
            switch (Team)
            {
                case 0: return Colors.Red;
                case 1: return Colors.Blue;
                case 2: return Colors.Lime;
                case 3: return Colors.Yellow;
                case 4: return Colors.Purple;
                case 5: return Colors.Pink;
                case 6: return Colors.Cyan;
                case 7: return Colors.Orange;

                default:
                    return Colors.White;
            }
        }

        /// <summary>
        /// Same hues as TeamBarHigh at alpha 47 of 255, about 18 percent opacity.
        /// </summary>
        public Color TeamBarLow(int Team)
        {
            switch (Team)
            {
                case 0: return Color.FromArgb(47, 255, 0, 0);
                case 1: return Color.FromArgb(47, 0, 0, 255); 
                case 2: return Color.FromArgb(47, 0, 255, 0); 
                case 3: return Color.FromArgb(47, 255, 255, 0); 
                
                case 4: return Color.FromArgb(47, 128, 0, 128); 
                case 5: return Color.FromArgb(47, 255, 192, 203); 
                case 6: return Color.FromArgb(47, 0, 255, 255); 
                case 7: return Color.FromArgb(47, 255, 165, 0); 
                default:
                    return Color.FromArgb(47, 255, 255, 255);
            }
        }

        /// <summary>
        /// Same hues at alpha 79, roughly 31 percent opacity; the default is translucent white at
        /// the same alpha.
        /// </summary>
        public Color PlayerBack(int PlayerTeamID) 
        {
            switch (PlayerTeamID)
            {
                case 0: return Color.FromArgb(79, 255, 0, 0);
                case 1: return Color.FromArgb(79, 0, 0, 255);
                case 2: return Color.FromArgb(79, 0, 255, 0);
                case 3: return Color.FromArgb(79, 255, 255, 0);
                
                case 4: return Color.FromArgb(79, 128, 0, 128);
                case 5: return Color.FromArgb(79, 255, 192, 203);
                case 6: return Color.FromArgb(79, 0, 255, 255);
                case 7: return Color.FromArgb(79, 255, 165, 0);
                default: return Color.FromArgb(79, 255, 255, 255);
            }
        }

        /// <summary>
        /// Team hues at alpha 224, about 88 percent opacity.
        /// </summary>
        public Color PlayerBar(int PlayerTeamID)
        {
            switch (PlayerTeamID)
            {
                case 0: return Color.FromArgb(224, 255, 0, 0);
                case 1: return Color.FromArgb(224, 0, 0, 255);
                case 2: return Color.FromArgb(224, 0, 255, 0);
                case 3: return Color.FromArgb(224, 255, 255, 0);
                
                case 4: return Color.FromArgb(224, 128, 0, 128);
                case 5: return Color.FromArgb(224, 255, 192, 203);
                case 6: return Color.FromArgb(224, 0, 255, 255);
                case 7: return Color.FromArgb(224, 255, 165, 0);
                // The default uses alpha 80 rather than 224, so an unknown team gets a much
                // fainter white bar.
                default: return Color.FromArgb(80, 255, 255, 255);
            }
        }

        /// <summary>
        /// Each RGB channel is half the PlayerBack value rounded down, e.g. pink 255, 192, 203
        /// becomes 127, 96, 101 and orange 255, 165, 0 becomes 127, 82, 0, at alpha 127 instead of
        /// 79; the default is mid grey at alpha 95.
        /// </summary>
        public Color EliminatedPlayerBack(int PlayerTeamID)
        {
            switch (PlayerTeamID)
            {
                case 0: return Color.FromArgb(127, 127, 0, 0);
                case 1: return Color.FromArgb(127, 0, 0, 127);
                case 2: return Color.FromArgb(127, 0, 127, 0);
                case 3: return Color.FromArgb(127, 127, 127, 0);
                
                case 4: return Color.FromArgb(127, 64, 0, 64);
                case 5: return Color.FromArgb(127, 127, 96, 101);
                case 6: return Color.FromArgb(127, 0, 127, 127);
                case 7: return Color.FromArgb(127, 127, 82, 0);
                default: return Color.FromArgb(95, 127, 127, 127);
            }
        }

        /// <summary>
        /// Uses the same halved colours as EliminatedPlayerBack but at alpha 224, matching
        /// PlayerBar, and the default here also stays at 224.
        /// </summary>
        public Color EliminatedPlayerBar(int PlayerTeamID)
        {
            switch (PlayerTeamID)
            {
                case 0: return Color.FromArgb(224, 127, 0, 0);
                case 1: return Color.FromArgb(224, 0, 0, 127);
                case 2: return Color.FromArgb(224, 0, 127, 0);
                case 3: return Color.FromArgb(224, 127, 127, 0);
                
                case 4: return Color.FromArgb(224, 64, 0, 64);
                case 5: return Color.FromArgb(224, 127, 96, 101);
                case 6: return Color.FromArgb(224, 0, 127, 127);
                case 7: return Color.FromArgb(224, 127, 82, 0);
                default: return Color.FromArgb(224, 127, 127, 127);
            }
        }

        /// <summary>
        /// Colour for the tank squares
        /// </summary>
        /// <param name="TeamID"></param>
        /// <returns></returns>
        public Brush PlayerColour(int TeamID) 
        {
            // Brushes.Green is 0, 128, 0, darker than the 0, 255, 0 used for team 2 in the Color
            // methods above; the other hues match those methods.
            switch (TeamID)
            {
                case 0:
                    return Brushes.Red;
                case 1:
                    return Brushes.Blue;
                case 2:
                    return Brushes.Green;
                case 3:
                    return Brushes.Yellow;
                
                case 4:
                    return Brushes.Purple;
                case 5:
                    return Brushes.Pink;
                case 6:
                    return Brushes.Cyan;
                case 7:
                    return Brushes.Orange;
                default:
                    return Brushes.White;
            }
        }

        /// <summary>
        /// Linearly interpolates every channel, alpha included, from the input colour toward opaque
        /// black by percentage: 0 returns the same colour and 1 returns opaque black. A null brush
        /// throws on reading Color. A new brush is returned on each call.
        /// </summary>
        public static Brush DarkenBrush(SolidColorBrush InputBrush, float percentage) 
        {
            //could not use FindResource("Black") from brushes.xaml , so harcoded black color in
            Color color1 = InputBrush.Color;
            Color color2 = Colors.Black;
            double a1 = (double)color1.A / 255;
            double r1 = (double)color1.R / 255;
            double g1 = (double)color1.G / 255;
            double b1 = (double)color1.B / 255;

            double a2 = (double)color2.A / 255;
            double r2 = (double)color2.R / 255;
            double g2 = (double)color2.G / 255;
            double b2 = (double)color2.B / 255;
            
            // Example: R 200, G 100, B 0, A 255 with percentage 0.25 gives R 150, G 75, B 0, A
            // 255. A percentage outside 0 to 1 can drive a channel below 0 or above 255, and
            // Convert.ToByte then throws OverflowException; in-range results are rounded to the
            // nearest byte rather than truncated.
            byte a = Convert.ToByte((a1 + ((a2 - a1) * percentage)) * 255);
            byte r = Convert.ToByte((r1 + ((r2 - r1) * percentage)) * 255);
            byte g = Convert.ToByte((g1 + ((g2 - g1) * percentage)) * 255);
            byte b = Convert.ToByte((b1 + ((b2 - b1) * percentage)) * 255);
            return new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }

        

        /// <summary>
        /// Foreground of the badge
        /// </summary>
        /// <param name="TeamID"></param>
        /// <returns></returns>
        public Brush PlayerTextColour(int TeamID)
        {
            // Every team index, known or not, returns white, so the switch never changes the
            // result.
            switch (TeamID)
            {
                case 0: return Brushes.White;
                case 1: return Brushes.White;
                case 2: return Brushes.White;
                case 3: return Brushes.White;
                
                case 4: return Brushes.White;
                case 5: return Brushes.White;
                case 6: return Brushes.White;
                case 7: return Brushes.White;
                default: return Brushes.White;
            }
        }

        /// <summary>
        /// Likewise every index returns grey.
        /// </summary>
        public Brush EliminatedPlayerTextColour(int TeamID)
        {
            switch (TeamID)
            {
                case 0: return Brushes.Gray;
                case 1: return Brushes.Gray;
                case 2: return Brushes.Gray;
                case 3: return Brushes.Gray;

                case 4: return Brushes.Gray;
                case 5: return Brushes.Gray;
                case 6: return Brushes.Gray;
                case 7: return Brushes.Gray;
                default: return Brushes.Gray;
            }
        }
    }
}
