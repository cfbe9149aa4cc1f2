/*
 * Builds a small WPF Grid that draws a connector for a named wire: a white body, a black tab and
 * support below it, and rows of 17-pixel contacts laid out right to left, four per row. The switch
 * picks which contact indices are highlighted and whether the 12-contact or 4-contact layout is
 * used. Any other name, null included, gets a plain 100×20 labelled box instead. Each layout
 * branch fills contact shapes, colours and labels in the same index order as the highlight flags,
 * and the drawing loop reads all of them by that index.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ScoutConfig.Main.Properties;

namespace ScoutConfig.ControlsExtensions
{
    public class CreateWireGridImage
    {
        public static Grid GetWireGridImage(string wireName)
        {
            Grid result = new Grid();
            // Chooses the 12-contact layout when true and the 4-contact layout when false; only
            // RS485_2 and CAN clear it.
            bool potsIsTerminal = true;
            // One flag per contact position; a true contact is drawn in its own colour with its
            // label, and every other contact is drawn light gray without a label.
            bool[] terminalWiresValues = new bool[12];
            // Picks the shape of each contact: true draws an ellipse, false a square.
            bool[] wireContact = new bool[12];
            switch (wireName)
            {
                case "P0":
                    terminalWiresValues[4] = true;
                    break;
                case "P1":
                    terminalWiresValues[5] = true;
                    break;
                case "P2":
                    terminalWiresValues[6] = true;
                    break;
                case "P3":
                    terminalWiresValues[7] = true;
                    break;
                case "P4":
                    terminalWiresValues[8] = true;
                    break;
                case "P5":
                    terminalWiresValues[9] = true;
                    break;
                case "P6":
                    terminalWiresValues[10] = true;
                    break;
                case "P7":
                    terminalWiresValues[11] = true;
                    break;
                // RS485_1 and RS485_2 set the same indices 2 and 3, but in different layouts, so
                // they highlight A0/B0 in the 12-contact picture and A1/B1 in the 4-contact one.
                case "RS485_1":
                    terminalWiresValues[2] = true;
                    terminalWiresValues[3] = true;
                    break;
                case "RS485_2":
                    terminalWiresValues[2] = true;
                    terminalWiresValues[3] = true;
                    potsIsTerminal = false;
                    break;
                // In the 4-contact layout, indices 0 and 1 are the L and H contacts.
                case "CAN":
                    terminalWiresValues[0] = true;
                    terminalWiresValues[1] = true;
                    potsIsTerminal = false;
                    break;
                default:
                    // Unknown names return here, before any layout code runs, so the loop below
                    // never sees them.
                    result.Children.Add(new Rectangle { Width = 100, Height = 20, StrokeThickness = 1, Stroke = Brushes.Black, Fill = Brushes.White, VerticalAlignment = VerticalAlignment.Top });
                    result.Children.Add(new TextBlock { Text = Resources.CreateWireGridImage_OnBoard , FontWeight = FontWeights.Bold, FontSize = 10, VerticalAlignment = VerticalAlignment.Top });
                    result.Width = 100;
                    result.Height = 20;
                    return result;
            }
            double gridImageHeight;
            byte wires;
            // These lists must hold at least as many entries as the contact count, because the
            // loop indexes them whenever a highlight flag is set.
            List<Brush> fillColor = new List<Brush>();
            List<string> wireLabel = new List<string>();
            if (potsIsTerminal)
            {
                wireContact[0] = false;
                wireContact[1] = true;
                wireContact[2] = false;
                wireContact[3] = true;
                wireContact[4] = true;
                wireContact[5] = true;
                wireContact[6] = true;
                wireContact[7] = true;
                wireContact[8] = false;
                wireContact[9] = true;
                wireContact[10] = false;
                wireContact[11] = true;
                // The body is sized for three rows of four contacts.
                gridImageHeight = 70;
                fillColor.Add(Brushes.Red);
                wireLabel.Add("+V");
                fillColor.Add(Brushes.Gray);
                wireLabel.Add("-V");
                fillColor.Add(Brushes.White);
                wireLabel.Add("A0");
                fillColor.Add(Brushes.White);
                wireLabel.Add("B0");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("P0");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("P1");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("P2");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("P3");
                fillColor.Add(Brushes.White);
                wireLabel.Add("P4");
                fillColor.Add(Brushes.White);
                wireLabel.Add("P5");
                fillColor.Add(Brushes.White);
                wireLabel.Add("P6");
                fillColor.Add(Brushes.Yellow);
                wireLabel.Add("P7");
                wires = 12;
            }
            else
            {
                wireContact[0] = false;
                wireContact[1] = true;
                wireContact[2] = false;
                wireContact[3] = true;
                // The body is sized for a single row: a 5-pixel top inset plus one 17-pixel
                // contact is 22, which fits inside 25.
                gridImageHeight = 25;
                fillColor.Add(Brushes.Yellow);
                wireLabel.Add("L");
                fillColor.Add(Brushes.Yellow);
                wireLabel.Add("H");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("A1");
                fillColor.Add(Brushes.CornflowerBlue);
                wireLabel.Add("B1");
                wires = 4;
            }
            // The extra 15 pixels leave room below the body for the 10-pixel tab and the 5-pixel
            // support.
            result.Height = gridImageHeight + 15;
            result.Width = 95;
            Rectangle externalBorder = new Rectangle { Stroke = Brushes.Black, Fill = Brushes.White, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Height = gridImageHeight, Width = 90, Margin = new Thickness(1, 1, 1, 1) };
            result.Children.Add(externalBorder);
            Rectangle tab = new Rectangle { Stroke = Brushes.Black, Fill = Brushes.Black, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Height = 10, Width = 20 };
            // Centres the tab under the 90-wide body, (90 − 20) / 2 = 35, and places its top at
            // the body's bottom edge.
            tab.Margin = new Thickness((externalBorder.Width - tab.Width) / 2, gridImageHeight, 1, 1);
            result.Children.Add(tab);
            Rectangle support = new Rectangle { Stroke = Brushes.Black, Fill = Brushes.Black, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Height = 5, Width = 10 };
            // The left edge is 35 + 5 = 40, so the 10-wide support spans 40–50 and sits centred
            // under the tab, which spans 35–55. It starts just below the tab.
            support.Margin = new Thickness((externalBorder.Width - tab.Width) / 2 + (support.Width / 2), gridImageHeight + 10, 1, 1);
            result.Children.Add(support);
            // The first contact's left edge is 90 + 1 − 5 − 17 = 69, which places it at the right
            // end of the row with a 5-pixel inset.
            Thickness location = new Thickness(externalBorder.Width + 1 - 5 - 17, 5, 1, 1);

            for (int i = 0; i < wires; i++)
            {
                Shape wireContactShape;
                if (wireContact[i])
                    wireContactShape = new Ellipse();
                else
                    wireContactShape = new Rectangle();
                wireContactShape.Stroke = Brushes.Black;
                wireContactShape.HorizontalAlignment = HorizontalAlignment.Left;
                wireContactShape.VerticalAlignment = VerticalAlignment.Top;
                wireContactShape.Width = 17;
                wireContactShape.Height = 17;
                // Thickness is a struct, so each shape gets its own copy here, and later changes
                // to location do not move shapes that are already placed.
                wireContactShape.Margin = location;
                result.Children.Add(wireContactShape);
                if (terminalWiresValues[i])
                {
                    wireContactShape.Fill = fillColor[i];
                    // The label is offset one pixel from the contact's corner so it sits inside
                    // the contact.
                    TextBlock l = new TextBlock { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(location.Left + 1, location.Top + 1, location.Right + 1, location.Bottom + 1), Text = wireLabel[i], FontSize = 12 , FontWeight = FontWeights.Bold, Foreground = Brushes.Black};
                    result.Children.Add(l);
                }
                else
                    wireContactShape.Fill = Brushes.LightGray;
                // After every fourth contact (i = 3, 7, 11), the next contact drops 22 pixels (17
                // + 5) and returns to the right edge. Otherwise it steps 22 pixels left. For
                // example, the lefts in one row are 69, 47, 25 and 3, and the second row starts at
                // top 27.
                if ((i + 1) % 4 == 0)
                {
                    location.Top += wireContactShape.Height + 5;
                    location.Left = externalBorder.Width + 1 - 5 - 17;
                }
                else
                {
                    location.Left -= 22;
                }
            }
            return result;
        }
    }
}
