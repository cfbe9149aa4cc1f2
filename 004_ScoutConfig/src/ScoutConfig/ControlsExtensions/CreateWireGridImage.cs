/*
 * Builds a small WPF Grid that draws a connector for a wire name, with the terminals that wire
 * uses filled in colour and labelled. GetWireGridImage turns the name into a set of connected slot
 * indices and picks either a twelve-slot or a four-slot layout. For names it does not list, it
 * returns a plain labelled box instead. For a listed name it fills parallel brush and title lists,
 * indexed by slot, and hands them with the flag arrays to CreateImageGrid. CreateImageGrid adds
 * the body, two tabs beneath it and the terminals to the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// Creates an image of the WireGrid same as it is in Wires setting window
    /// </summary>
    public class CreateWireGridImage
    {
        public static Grid GetWireGridImage(string wireName)
        {
            Grid wireGrid = new Grid();
            bool isInternalWire = true;
            // Both arrays are indexed by terminal slot; slots not set below stay false, so they
            // are drawn as grey rectangles.
            bool[] isConnected = new bool[12];
            bool[] isEllipse = new bool[12];

            // Each case only marks slot indices, and for C2 and B1 it clears isInternalWire to use
            // the four-slot layout. The label later drawn on a slot comes from titles at that
            // index, not from wireName. C1 and C2 mark the same slots 2 and 3 but land in
            // different layouts.
            switch (wireName)
            {
                case "E1":
                    isConnected[4] = true;
                    break;
                case "E2":
                    isConnected[5] = true;
                    break;
                case "E3":
                    isConnected[6] = true;
                    break;
                case "E4":
                    isConnected[7] = true;
                    break;
                case "E5":
                    isConnected[8] = true;
                    break;
                case "E6":
                    isConnected[9] = true;
                    break;
                case "E7":
                    isConnected[10] = true;
                    break;
                case "E8":
                    isConnected[11] = true;
                    break;
                case "C1":
                    isConnected[2] = true;
                    isConnected[3] = true;
                    break;
                case "C2":
                    isConnected[2] = true;
                    isConnected[3] = true;
                    isInternalWire = false;
                    break;
                case "B1":
                    isConnected[0] = true;
                    isConnected[1] = true;
                    isInternalWire = false;
                    break;
                // Any other name, null included since a null string falls to default, gets a 100
                // by 20 white box with the on-board text and returns before any terminals are
                // built.
                default:
                    wireGrid.Children.Add(new Rectangle
                    {
                        Width = 100,
                        Height = 20,
                        StrokeThickness = 1,
                        Stroke = Brushes.Black,
                        Fill = Brushes.White,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    wireGrid.Children.Add(new TextBlock
                    {
                        Text = Properties.Resources.CreateWireGridImage_OnBoard,
                        FontWeight = FontWeights.Bold,
                        FontSize = 10,
                        VerticalAlignment = VerticalAlignment.Top
                    });
                    wireGrid.Width = 100;
                    wireGrid.Height = 20;
                    return wireGrid;
            }


            // CreateImageGrid reads brushes and titles by slot index, so each branch must add at
            // least wiresCount entries in slot order.
            var brushes = new List<Brush>();
            var titles = new List<string>();

            //this if operator check if wire is internal and not external ones
            if (isInternalWire)
            {
                isEllipse[0] = false;
                isEllipse[1] = true;
                isEllipse[2] = false;
                isEllipse[3] = true;
                isEllipse[4] = true;
                isEllipse[5] = true;
                isEllipse[6] = true;
                isEllipse[7] = true;
                isEllipse[8] = false;
                isEllipse[9] = true;
                isEllipse[10] = false;
                isEllipse[11] = true;

                // A 70-high body fits three rows of four terminals: rows start at tops 5, 27 and
                // 49, and the last row ends at 66.
                double height = 70;

                brushes.Add(Brushes.Red);
                titles.Add("BP");
                brushes.Add(Brushes.Gray);
                titles.Add("G");
                brushes.Add(Brushes.White);
                titles.Add("E2");
                brushes.Add(Brushes.White);
                titles.Add("E1");

                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("B1");
                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("B2");
                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("B3");
                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("B4");

                brushes.Add(Brushes.White);
                titles.Add("E3");
                brushes.Add(Brushes.White);
                titles.Add("E4");
                brushes.Add(Brushes.White);
                titles.Add("E5");

                brushes.Add(Brushes.Yellow);
                titles.Add("E6");


                // Twelve slots give three rows, since CreateImageGrid wraps after every fourth
                // terminal.
                byte wiresCount = 12;

                CreateImageGrid(wireGrid, height, isEllipse, isConnected, brushes, titles, wiresCount);
            }
            else
            {
                // Only slots 0 to 3 are shaped here; the rest stay false but are not read, because
                // wiresCount is 4.
                isEllipse[0] = false;
                isEllipse[1] = true;
                isEllipse[2] = false;
                isEllipse[3] = true;

                // 25 fits one row of terminals, from top 5 to 22.
                double height = 25;

                brushes.Add(Brushes.Yellow);
                titles.Add("E1");
                brushes.Add(Brushes.Yellow);
                titles.Add("E2");
                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("C1");
                brushes.Add(Brushes.CornflowerBlue);
                titles.Add("C2");

                byte wiresCount = 4;

                CreateImageGrid(wireGrid, height, isEllipse, isConnected, brushes, titles, wiresCount);
            }
            return wireGrid;
        }

        /// <summary>
        /// Method which creates wire grid
        /// </summary>
        /// <param name="wireGrid">Grid that is represents the WireGrid</param>
        /// <param name="height">Height of the wire body</param>
        /// <param name="isEllipse">Array that tells if a terminal is drawn as an ellipse instead of a rectangle</param>
        /// <param name="isConnected">Array that tells if a terminal is used by the wire</param>
        /// <param name="brushes">Brushes that are used in wireGrid</param>
        /// <param name="titles">Titles of all wires</param>
        /// <param name="wiresCount">Just wires count</param>
        private static void CreateImageGrid(Grid wireGrid, double height, bool[] isEllipse, bool[] isConnected, List<Brush> brushes, List<string> titles, byte wiresCount)
        {
            // The extra 15 holds the two tabs under the body: skt1 spans height to height + 10 and
            // skt2 spans height + 10 to height + 15.
            wireGrid.Height = height + 15;
            wireGrid.Width = 95;

            Rectangle wire = new Rectangle
            {
                Stroke = Brushes.Black,
                Fill = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Height = height,
                Width = 90,
                Margin = new Thickness(1, 1, 1, 1)
            };

            wireGrid.Children.Add(wire);

            Rectangle skt1 = new Rectangle
            {
                Stroke = Brushes.Black,
                Fill = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 10,
                Width = 20
            };
            // Centres skt1 under the 90-wide body: (90 - 20) / 2 = 35 from the left, with its top
            // edge at the bottom of the body.
            skt1.Margin = new Thickness((wire.Width - skt1.Width) / 2, height, 1, 1);
            wireGrid.Children.Add(skt1);

            Rectangle skt2 = new Rectangle
            {
                Stroke = Brushes.Black,
                Fill = Brushes.Black,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 5,
                Width = 10
            };
            // skt2 starts at 35 + 5 = 40, so its 10 width sits centred under skt1 (both centred at
            // 45) and directly below it.
            skt2.Margin = new Thickness((wire.Width - skt1.Width) / 2 + skt2.Width / 2, height + 10, 1, 1);
            wireGrid.Children.Add(skt2);


            //Where to start creating wires
            var position = new Thickness(wire.Width + 1 - 5 - 17, 5, 1, 1);
            // The first terminal starts at Left 90 + 1 - 5 - 17 = 69, so terminals fill each row
            // from the right. Thickness is a struct, so each Margin assignment takes a copy and
            // later changes to position move only the following terminals.
            for (int i = 0; i < wiresCount; i++)
            {
                Shape terminal;
                // The shape comes from isEllipse; both kinds get the same 17 by 17 box so the grid
                // spacing holds.
                if (isEllipse[i])
                    terminal = new Ellipse();
                else
                    terminal = new Rectangle();

                terminal.Stroke = Brushes.Black;
                terminal.HorizontalAlignment = HorizontalAlignment.Left;
                terminal.VerticalAlignment = VerticalAlignment.Top;
                terminal.Width = 17;
                terminal.Height = 17;
                terminal.Margin = position;
                wireGrid.Children.Add(terminal);

                // Connected slots take their brush and a bold title placed 1 unit inside the
                // terminal; other slots are filled light grey with no text.
                if (isConnected[i])
                {
                    terminal.Fill = brushes[i];

                    var textBlock = new TextBlock
                    {
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(position.Left + 1, position.Top + 1, position.Right + 1, position.Bottom + 1),
                        Text = titles[i],
                        FontSize = 12,
                        FontWeight = FontWeights.Bold,
                        Foreground = Brushes.Black
                    };
                    wireGrid.Children.Add(textBlock);
                }
                else
                {
                    terminal.Fill = Brushes.LightGray;
                }

                // After every fourth terminal (i = 3, 7, 11) the next row starts 22 lower and back
                // at Left 69. Otherwise the next terminal steps 22 left, its 17 width plus a 5
                // gap, giving Lefts 69, 47, 25 and 3.
                if ((i + 1) % 4 == 0)
                {
                    position.Top += terminal.Height + 5;
                    position.Left = wire.Width + 1 - 5 - 17;
                }
                else
                {
                    position.Left -= 22;
                }
            }
        }
    }
}
