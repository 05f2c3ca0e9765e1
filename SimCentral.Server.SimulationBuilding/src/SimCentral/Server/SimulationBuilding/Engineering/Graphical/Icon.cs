/*
 * Holds vector pictures, and one brush, as WPF XAML markup in string constants; nothing here
 * parses them, so a markup mistake surfaces only where the text is loaded. Nearly every picture
 * shares one layout: a Viewbox root scales a Canvas whose Width and Height set the drawing's
 * coordinate space, and the Canvas's Path elements paint in document order, later over earlier.
 * Many fills are Absolute-mapped linear gradients whose end points pass through a MatrixTransform
 * that negates y and shifts them back inside the Canvas. No member reads another, and there is no
 * shared state or call order.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
      /// <summary>
      /// Static and holding only const strings, so there is nothing to construct or initialise. C#
      /// copies const values into every assembly that references them at compile time, so a changed
      /// picture reaches another assembly only after that assembly is rebuilt. Each string is a
      /// verbatim literal: a doubled quote stands for one quote character in the XAML, and the line
      /// breaks and indentation inside the literal become part of the text, which XML tolerates
      /// between elements. Where a string starts with an XML declaration, the declaration sits at
      /// the very first character, and any text added before it would make the XML invalid.
      /// </summary>
      public static class Icon
      {
            /// <summary>
            /// Draws one closed outline in a 100 by 100 space from a single relative cubic chain.
            /// From (10,15) the first curve ends at (90,15) with its control points above, peaking
            /// near y 0.4 at its midpoint. The next curve runs straight down to (90,85), the third
            /// returns to (10,85) bulging to y 100 at its midpoint, and the last climbs back to
            /// (10,15). The fill's StartPoint (302.354,-546.078) maps through the matrix to
            /// (302.354-286.729, 546.078-485) = (15.625, 61.078) and its EndPoint to (84.373,
            /// 61.078). The grey-white-grey ramp therefore runs left to right across the body,
            /// white at 53%.
            /// </summary>
            public const string DrumIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>";

            /// <summary>
            /// Draws a 24 by 24 picture that Stretch Fill scales per axis, so a non-square host
            /// distorts it; IsHitTestVisible False lets pointer input pass through. Paths take
            /// brushes by StaticResource key from Canvas.Resources, so each key they use must be
            /// declared there, ahead of the use. The layer4 gradient shapes paint first and the
            /// black layer3 shapes over them. Three black paths pair an outer figure with an inner
            /// one of opposite winding. For path2474 the outer triangle from (0.43,7.94) turns one
            /// way and the inner one from (1.43,9.70) the other, so the Nonzero rule leaves a hole
            /// where path3305, the same inner triangle, shows through.
            /// </summary>
            public const string ValveIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" IsHitTestVisible=""False"" Stretch=""Fill"">
                <Canvas Name=""svg2381"" Width=""24"" Height=""24"">
                    <Canvas.Resources>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient2435"" MappingMode=""RelativeToBoundingBox"" StartPoint=""0,0"" EndPoint=""1,1"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF000000"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3349"" MappingMode=""RelativeToBoundingBox"" StartPoint=""0,0"" EndPoint=""1,1"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3333"" MappingMode=""RelativeToBoundingBox"" StartPoint=""0,0"" EndPoint=""1,1"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3311"" MappingMode=""RelativeToBoundingBox"" StartPoint=""0,0"" EndPoint=""1,1"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3296"" MappingMode=""RelativeToBoundingBox"" StartPoint=""0,0"" EndPoint=""1,1"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3302"" MappingMode=""Absolute"" StartPoint=""4,20"" EndPoint=""4,6"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3317"" MappingMode=""Absolute"" StartPoint=""4,19"" EndPoint=""4,9"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3330"" MappingMode=""Absolute"" StartPoint=""4,20"" EndPoint=""4,6"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                            <LinearGradientBrush.Transform>
                                <MatrixTransform Matrix=""-1 0 0 1 24.479169 0"" />
                            </LinearGradientBrush.Transform>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3332"" MappingMode=""Absolute"" StartPoint=""4,19"" EndPoint=""4,9"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                            <LinearGradientBrush.Transform>
                                <MatrixTransform Matrix=""-1 0 0 1 24.479169 0"" />
                            </LinearGradientBrush.Transform>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3342"" MappingMode=""Absolute"" StartPoint=""4,20"" EndPoint=""4,6"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                            <LinearGradientBrush.Transform>
                                <TranslateTransform X=""0.2395845"" Y=""0"" />
                            </LinearGradientBrush.Transform>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3344"" MappingMode=""Absolute"" StartPoint=""4,19"" EndPoint=""4,9"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                            <LinearGradientBrush.Transform>
                                <TranslateTransform X=""0.2395845"" Y=""0"" />
                            </LinearGradientBrush.Transform>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient2419"" MappingMode=""Absolute"" StartPoint=""18,18"" EndPoint=""21,12"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3195"" MappingMode=""Absolute"" StartPoint=""6,18"" EndPoint=""3,12"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <!--Unknown tag: inkscape:perspective-->
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient3339"" MappingMode=""Absolute"" StartPoint=""12,9"" EndPoint=""12,4"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF333333"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                        <LinearGradientBrush xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" x:Key=""linearGradient2441"" MappingMode=""Absolute"" StartPoint=""12,9"" EndPoint=""12,6"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStopCollection>
                                    <GradientStop Color=""#FF000000"" Offset=""0"" />
                                    <GradientStop Color=""#FFFFFFFF"" Offset=""1"" />
                                </GradientStopCollection>
                            </LinearGradientBrush.GradientStops>
                        </LinearGradientBrush>
                    </Canvas.Resources>
                    <Canvas Name=""layer4"">
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path3305"" Fill=""{StaticResource linearGradient3195}"" Stroke=""{StaticResource linearGradient3195}"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                            <Path.Data>
                                <PathGeometry Figures=""M 1.4285325 9.7042515 L 6.1113296 12.491215 L 10.822681 15.278179 L 6.1113296 18.065142 L 1.4285325 20.852106 L 1.4285325 15.278179 L 1.4285325 9.7042515 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path3328"" Fill=""{StaticResource linearGradient2419}"" Stroke=""{StaticResource linearGradient2419}"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                            <Path.Data>
                                <PathGeometry Figures=""M 22.571467 9.7042515 L 17.88867 12.491215 L 13.177319 15.278179 L 17.88867 18.065142 L 22.571467 20.852106 L 22.571467 15.278179 L 22.571467 9.7042515 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path3341"" Fill=""{StaticResource linearGradient2441}"" Stroke=""{StaticResource linearGradient2441}"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"" Opacity=""1"">
                            <Path.Data>
                                <PathGeometry Figures=""M 8.125 7.3141695 C 10.426668 5.765008 12.934168 5.3479248 15.875 7.3141695 L 15.875 9.125 L 8.125 9.125 L 8.125 7.3141695 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                    </Canvas>
                    <Canvas Name=""layer3"">
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2474"" Fill=""#FF000000"" Stroke=""#FF000000"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                            <Path.Data>
                                <PathGeometry Figures=""M 0.42915507 7.9440639 L 0.42915507 8.8241577 L 0.42915507 15.278179 L 0.42915507 21.7322 L 0.42915507 22.612294 L 1.1715497 22.172247 L 6.6252951 18.945236 L 12.050486 15.718226 L 12.792882 15.278179 L 12.050486 14.838132 L 6.6252951 11.611121 L 1.1715497 8.3841108 L 0.42915507 7.9440639 z M 1.4285325 9.7042515 L 6.1113296 12.491215 L 10.822681 15.278179 L 6.1113296 18.065142 L 1.4285325 20.852106 L 1.4285325 15.278179 L 1.4285325 9.7042515 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path3326"" Fill=""#FF000000"" Stroke=""#FF000000"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                            <Path.Data>
                                <PathGeometry Figures=""M 23.570844 7.9440639 L 23.570844 8.8241577 L 23.570844 15.278179 L 23.570844 21.7322 L 23.570844 22.612294 L 22.82845 22.172247 L 17.374704 18.945236 L 11.949513 15.718226 L 11.207118 15.278179 L 11.949513 14.838132 L 17.374704 11.611121 L 22.82845 8.3841108 L 23.570844 7.9440639 z M 22.571467 9.7042515 L 17.88867 12.491215 L 13.177319 15.278179 L 17.88867 18.065142 L 22.571467 20.852106 L 22.571467 15.278179 L 22.571467 9.7042515 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""rect3255"" Fill=""#FF000000"" Stroke=""#FF000000"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"" Opacity=""1"">
                            <Path.Data>
                                <PathGeometry Figures=""M 11.03125 10.09375 L 11.03125 15.15625 L 12.96875 15.15625 L 12.9375 10.09375 L 11.03125 10.09375 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                        <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2443"" Fill=""#FF000000"" Stroke=""#FF000000"" StrokeThickness=""1"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"" Opacity=""1"">
                            <Path.Data>
                                <PathGeometry Figures=""M 7.15625 6.786154 L 7.15625 10.09375 L 16.84375 10.09375 L 16.84375 6.786154 C 13.84842 4.7283873 10.68413 4.1574803 7.15625 6.786154 z M 8.125 7.3141695 C 10.426668 5.765008 12.934168 5.3479248 15.875 7.3141695 L 15.875 9.125 L 8.125 9.125 L 8.125 7.3141695 z"" FillRule=""nonzero"" />
                            </Path.Data>
                        </Path>
                    </Canvas>
                </Canvas>
            </Viewbox>";

            /// <summary>
            /// Draws one rounded wedge in a 100 by 100 space, widest along x = 10.256 on the left
            /// and narrowing to a rounded point near (90,50) on the right. The F1 prefix selects
            /// the Nonzero fill rule for the path markup. The gradient's StartPoint
            /// (306.636,-441.220) maps through the matrix to (306.636-256.636, 441.220-346.220) =
            /// (50, 95) and its EndPoint to (50, 5). The ramp therefore runs vertically, dark at y
            /// 95 and at y 5, with white at 52%: 95 - 0.52 × 90 = y 48.2. SplitterIcon holds the
            /// same outline mirrored about x = 50.
            /// </summary>
            public const string MixerIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	        <Canvas Width=""100.000"" Height=""100.000"">
		        <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data=""F1 M 10.256,10.909 C 11.531,3.431 15.629,3.934 20.829,7.556 C 42.058,19.761 63.291,31.966 84.520,44.171 C 91.294,47.881 91.484,51.591 85.485,55.300 L 22.911,91.510 C 14.240,97.316 9.620,96.152 10.256,85.943 L 10.256,10.909 L 10.256,10.909 Z"">
			        <Path.Fill>
				        <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""306.636,-441.220"" EndPoint=""306.636,-351.220"">
					        <LinearGradientBrush.GradientStops>
						        <GradientStop Offset=""0.00"" Color=""#ff323232""/>
						        <GradientStop Offset=""0.52"" Color=""#ffffffff""/>
						        <GradientStop Offset=""1.00"" Color=""#ff323232""/>
					        </LinearGradientBrush.GradientStops>
					        <LinearGradientBrush.Transform>
						        <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-256.636,-346.220"" />
					        </LinearGradientBrush.Transform>
				        </LinearGradientBrush>
			        </Path.Fill>
		        </Path>
	        </Canvas>
        </Viewbox>";


            /// <summary>
            /// Draws one outline pointing right: a rounded bar from x 1 to about x 66.5, between y
            /// 13.68 and y 50.1, joined to a head whose curves reach about x 96 and come within
            /// about one unit of the Canvas top and bottom. The Canvas is 96.763 by 63.315 rather
            /// than square, and Stretch Fill scales each axis to the host separately, so the
            /// picture keeps those proportions only in a host of that shape. The gradient's
            /// StartPoint (499.381,268.685) maps to (48.381, -268.685+331) = (48.381, 62.315) and
            /// its EndPoint to (48.381, 1). The ramp spans nearly the full height, white at 52%,
            /// near y 30.4.
            /// </summary>
            public const string BoundaryIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" IsHitTestVisible=""False"" Stretch=""Fill"">
                <Canvas Width=""96.763"" Height=""63.315"">
                    <Path StrokeThickness=""2.0"" Stroke=""#ff231f20"" StrokeMiterLimit=""1.0"" Data=""F1 M 66.419,50.108 L 15.346,49.937 C 0.819,50.045 1.000,50.556 1.000,38.439 L 1.000,23.354 C 1.000,12.936 2.369,13.806 11.023,13.680 L 66.529,13.680 L 66.529,7.325 C 66.529,-1.712 66.024,-0.159 72.274,6.299 L 86.253,20.743 C 97.781,32.655 99.226,29.209 88.397,40.394 L 72.737,56.569 C 65.243,64.310 66.419,64.918 66.419,54.141 L 66.419,50.108 L 66.419,50.108 Z"">
                        <Path.Fill>
                            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""499.381,268.685"" EndPoint=""499.381,330.000"">
                                <LinearGradientBrush.GradientStops>
                                    <GradientStop Offset=""0.00"" Color=""#ff323232""/>
                                    <GradientStop Offset=""0.52"" Color=""#ffffffff""/>
                                    <GradientStop Offset=""1.00"" Color=""#ff323232""/>
                                </LinearGradientBrush.GradientStops>
                                <LinearGradientBrush.Transform>
                                    <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-451.000,331.000"" />
                                </LinearGradientBrush.Transform>
                            </LinearGradientBrush>
                        </Path.Fill>
                    </Path>
                </Canvas>
            </Viewbox>";


            /// <summary>
            /// Draws three figures in one path, sharing one fill and one stroke. The first is a
            /// small rounded cap on the right around x 87 to 95, the second a small cap on the left
            /// around x 5 to 13, and the third a long body between y 39.603 and about y 60.3. The
            /// gradient's StartPoint (298.938,-453.605) maps through the matrix to (50,
            /// 453.605-393.208) = (50, 60.397) and its EndPoint to (50, 39.603). The ramp thus
            /// spans exactly the body's thickness, whose top edge lies on y 39.603, and its white
            /// stop at 52% falls near y 60.397 - 0.52 × 20.794 = 49.6.
            /// </summary>
            public const string PipeIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
               <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	            <Canvas Width=""100.000"" Height=""100.000"">
		            <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data=""F1 M 92.455,52.628 C 94.066,49.696 93.443,42.889 89.858,39.888 C 87.941,41.540 86.940,43.176 87.267,45.255 C 87.722,48.155 89.897,50.466 92.455,52.628 L 92.455,52.628 Z M 13.119,53.852 C 13.801,56.121 13.184,57.670 12.069,58.858 C 10.446,60.590 10.182,60.577 8.567,59.002 C 5.216,55.735 5.690,51.520 7.287,47.133 C 9.832,48.890 12.047,50.643 13.119,53.852 L 13.119,53.852 Z M 5.052,43.301 C 4.693,41.231 6.117,39.783 11.401,39.662 L 87.313,39.603 C 80.467,46.750 94.208,52.720 94.957,56.640 C 95.173,57.767 94.618,59.762 92.078,60.146 C 88.938,60.620 87.535,60.277 84.322,60.275 L 12.347,60.253 C 19.193,53.105 5.802,47.222 5.052,43.301 L 5.052,43.301 Z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""298.938,-453.605"" EndPoint=""298.938,-432.811"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff323232""/>
						            <GradientStop Offset=""0.52"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff323232""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-248.938,-393.208"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
              </Viewbox>";

            /// <summary>
            /// Mirrors MixerIcon's wedge about x = 50: each x here is within a thousandth of 100
            /// minus the matching x there, so 10.256 becomes 89.744, the wide side is on the right
            /// and the point is near (10,50). The gradient matrix also negates x, mapping
            /// StartPoint (306.637,-441.220) to (-306.637+356.637, 441.220-346.220) = (50, 95) and
            /// EndPoint to (50, 5). That is the same vertical ramp as MixerIcon's, dark at both
            /// ends and white at 52%. The two strings share no text, so an edit to one outline does
            /// not carry over to the other.
            /// </summary>
            public const string SplitterIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	                <Canvas Width=""100.000"" Height=""100.000"">
		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data=""F1 M 89.744,10.909 C 88.470,3.431 84.372,3.934 79.172,7.556 C 57.942,19.761 36.710,31.966 15.481,44.171 C 8.707,47.881 8.517,51.591 14.516,55.300 L 77.090,91.510 C 85.761,97.316 90.381,96.152 89.744,85.943 L 89.744,10.909 L 89.744,10.909 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""306.637,-441.220"" EndPoint=""306.637,-351.220"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff323232""/>
						                <GradientStop Offset=""0.52"" Color=""#ffffffff""/>
						                <GradientStop Offset=""1.00"" Color=""#ff323232""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""-1.000,0.000,0.000,-1.000,356.637,-346.220"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>
	                </Canvas>
                </Viewbox>";

            /// <summary>
            /// Paints three paths in order, each over the last: a domed base from x 7.691 to x
            /// 87.982 resting on y 83.783, a round casing centred at (48.791,44.125) with an outlet
            /// bar out to x 95, and an inlet rectangle from x 5 to x 46.009 that covers the
            /// casing's left side. The inlet ramp's StartPoint (317.254,-349.919) maps to (25.504,
            /// 50.438) and its EndPoint to (25.504, 35.579), exactly the rectangle's bottom and
            /// top. The ScaleTransform is a render transform, so the Viewbox still sizes the full
            /// 100 by 100 Canvas while the drawing shrinks by 0.8 about (50,70); the corner
            /// (95,16.347) lands at (86,27.078).
            /// </summary>
            public const string PumpIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	                <Canvas Width=""100.000"" Height=""100.000"">
		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 7.691,77.304 C 36.083,49.650 54.414,43.591 87.982,77.304 L 87.982,83.783 L 7.691,83.783 L 7.691,77.304 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""339.586,-383.268"" EndPoint=""339.586,-353.714"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						                <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						                <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-291.750,-299.481"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>

		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 48.791,16.216 C 49.888,16.216 50.969,16.282 52.035,16.405 L 52.035,16.347 L 95.000,16.347 L 95.000,32.053 L 73.958,32.053 C 75.713,35.707 76.698,39.801 76.698,44.125 C 76.698,59.538 64.203,72.033 48.791,72.033 C 33.376,72.033 20.881,59.538 20.881,44.125 C 20.881,28.711 33.376,16.216 48.791,16.216 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""349.689,-372.374"" EndPoint=""349.689,-314.838"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						                <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						                <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-291.750,-299.481"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>

		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 5.000,50.438 L 46.009,50.438 L 46.009,35.579 L 5.000,35.579 L 5.000,50.438 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""317.254,-349.919"" EndPoint=""317.254,-335.060"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						                <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						                <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-291.750,-299.481"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>
		                <Canvas.RenderTransform>
		                  <ScaleTransform CenterX=""50"" CenterY=""70"" ScaleX=""0.8"" ScaleY=""0.8"" />
		                </Canvas.RenderTransform>
	                </Canvas>
                </Viewbox>";

            /// <summary>
            /// Draws one closed outline in a 1334.6665 by 1425 space, left out of hit testing.
            /// After the starting pair of the lowercase m, every pair is a relative step. Tracing
            /// from (120.80,-348.89), the path reaches x 1229.03 at its rightmost step and y
            /// 1008.63 along its bottom edge, and its last step lands exactly on the start. The
            /// TranslateTransform adds 410 to each y, moving -348.89..1008.63 to 61.11..1418.63,
            /// inside the 1425 height. It is a render transform, so the Viewbox still scales by the
            /// Canvas Width and Height, and with no Stretch set the Viewbox keeps its default,
            /// Uniform.
            /// </summary>
            public const string SumIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" IsHitTestVisible=""False"">
                <Canvas Name=""svg2"" Width=""1334.6665"" Height=""1425"">
                    <Canvas.RenderTransform>
                        <TranslateTransform X=""0"" Y=""410"" />
                    </Canvas.RenderTransform>
                    <Path Name=""path2246"" Fill=""#FF000000"">
                        <Path.Data>
                            <PathGeometry Figures=""m 120.80416 -348.88883 1018.13044 0 27.0301 341.3793142 -38.0423 0 c -4.6729 -67.4071502 -16.0188 -118.9643942 -34.0376 -154.6718642 -18.0208 -35.70514 -42.7146 -61.56717 -74.0818 -77.5862 -31.36912 -16.01653 -81.09098 -24.02542 -149.16577 -24.02669 l -463.51502 0 413.4594 530.58954 -470.5228 555.61732 515.57286 0 c 93.43628 2e-4 164.84893 -15.0165 214.23773 -45.0501 49.3868 -30.0331 86.4279 -92.7694 111.1231 -188.20905 l 38.0423 9.00995 -58.0646 410.45601 -1050.16604 0 0 -36.04005 522.58057 -616.68509 -522.58057 -668.74305 0 -36.04004 z"" FillRule=""NonZero"" />
                        </Path.Data>
                    </Path>
                </Canvas>
            </Viewbox>";

            /// <summary>
            /// Carries the same Figures text as SumIcon, character for character, with the same 410
            /// shift in y and the same Canvas size, so both place the outline identically. Here
            /// Stretch Uniform is written out, which matches the Viewbox default that SumIcon
            /// relies on. The x namespace is declared on the elements that use it rather than on
            /// the root. The two strings share no text, so an edit to one outline does not carry
            /// over to the other.
            /// </summary>
            public const string Sum2Icon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"" IsHitTestVisible=""False"">
                <Canvas Name=""svg2"" Width=""1334.6665"" Height=""1425"">
                    <Canvas.RenderTransform>
                        <TranslateTransform X=""0"" Y=""410"" />
                    </Canvas.RenderTransform>
                    <Canvas.Resources />
                    <TextBlock xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" FontSize=""12"" FontWeight=""Normal"" FontFamily=""Lello"" FontStyle=""normal"" Foreground=""#FF000000"" Canvas.Left=""-471"" Canvas.Top=""-1472"" Name=""text2171"" />
                    <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2246"" Fill=""#FF000000"">
                        <Path.Data><PathGeometry Figures=""m 120.80416 -348.88883 1018.13044 0 27.0301 341.3793142 -38.0423 0 c -4.6729 -67.4071502 -16.0188 -118.9643942 -34.0376 -154.6718642 -18.0208 -35.70514 -42.7146 -61.56717 -74.0818 -77.5862 -31.36912 -16.01653 -81.09098 -24.02542 -149.16577 -24.02669 l -463.51502 0 413.4594 530.58954 -470.5228 555.61732 515.57286 0 c 93.43628 2e-4 164.84893 -15.0165 214.23773 -45.0501 49.3868 -30.0331 86.4279 -92.7694 111.1231 -188.20905 l 38.0423 9.00995 -58.0646 410.45601 -1050.16604 0 0 -36.04005 522.58057 -616.68509 -522.58057 -668.74305 0 -36.04004 z"" FillRule=""NonZero"" /></Path.Data>
                    </Path>
                </Canvas>
            </Viewbox>";

            /// <summary>
            /// Paints a rectangular body from (4.771,27.156) to (95.229,95), then a domed roof
            /// whose flat base sits on about y 27.06 to 27.15, then two vertical lines at x 36.315
            /// and x 64.131 down the body. Those last two paths have no Fill, so only their
            /// 2.5-wide strokes show. The body reuses DrumIcon's gradient and matrix, so its ramp
            /// runs left to right from x 15.625 to x 84.373 at y 61.078. The roof's StartPoint
            /// (336.784,-489.880) maps to (50.055, 4.88) and its EndPoint to (50.055, 27.163), a
            /// two-stop ramp from grey at the roof's top to white at its base.
            /// </summary>
            public const string TankIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	                <Canvas Width=""100.000"" Height=""100.000"">
		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" StrokeLineJoin=""Round"" Data="" M 4.771,95.000 L 95.229,95.000 L 95.229,27.156 L 4.771,27.156 L 4.771,95.000 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						                <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						                <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>

		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" StrokeLineJoin=""Round"" Data="" M 4.883,27.061 L 95.229,27.154 C 93.613,14.061 77.815,5.666 51.881,5.037 C 24.150,4.365 9.060,12.861 4.883,27.061 Z"">
			                <Path.Fill>
				                <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""336.784,-489.880"" EndPoint=""336.784,-512.163"">
					                <LinearGradientBrush.GradientStops>
						                <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						                <GradientStop Offset=""1.00"" Color=""#ffffffff""/>
					                </LinearGradientBrush.GradientStops>
					                <LinearGradientBrush.Transform>
						                <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					                </LinearGradientBrush.Transform>
				                </LinearGradientBrush>
			                </Path.Fill>
		                </Path>

		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 36.315,27.156 L 36.315,95.000""/>

		                <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 64.131,27.156 L 64.131,95.000""/>
	                </Canvas>
                </Viewbox>";

            /// <summary>
            /// Draws a tapered quadrilateral from a tall left side near x 11.7, spanning y 5 to 95,
            /// to a short right side at x 88.345, spanning y 33.949 to 66.104. The ramp is longer
            /// than the shape: StartPoint (298.439,-488.112) maps to (49.999, 116.277) and EndPoint
            /// (298.439,-355.533) to (49.999, -16.302), a span of 132.579 units. The shape's bottom
            /// at y 95 sits (116.277-95)/132.579 ≈ 16% along the ramp and its top at y 5 about 84%
            /// along it. The fill therefore covers only the middle of the ramp and never shows the
            /// darkest grey at either end.
            /// </summary>
            public const string CompressorIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	            <Canvas Width=""100.000"" Height=""100.000"">
		            <Path StrokeThickness=""2.5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 11.744,5.000 L 88.345,33.949 L 88.345,66.104 L 11.654,95.000 L 11.744,5.000 Z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""298.439,-488.112"" EndPoint=""298.439,-355.533"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-248.440,-371.835"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>";

            /// <summary>
            /// Draws a gradient-filled circle with a black glyph over it in a 68.214 by 68.215
            /// space, left out of hit testing and, with no Stretch set, scaled Uniform. The
            /// circle's centre is (34.107,34.108) with radius 66.714-34.107 = 32.607, and half of
            /// the 3.0 stroke adds 1.5, so its outer edge lies 34.107 from the centre and just
            /// fills the Canvas. The gradient matrix scales by 0.134 and shifts: StartPoint y
            /// 3390.323 × 0.134 - 386.359 ≈ 67.94 and EndPoint y 2902.325 × 0.134 - 386.359 ≈ 2.55,
            /// both at x ≈ 34.91. The ramp thus runs vertically across nearly the whole circle.
            /// </summary>
            public const string FluidPortIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
        <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" IsHitTestVisible=""False"">
            <Canvas Width=""68.214"" Height=""68.215"">
                <Path StrokeThickness=""3.0"" Stroke=""#ff2a2928"" StrokeMiterLimit=""1.0"" Data=""F1 M 34.107,1.500 C 52.116,1.500 66.714,16.099 66.714,34.108 C 66.714,52.116 52.116,66.715 34.107,66.715 C 16.099,66.715 1.500,52.116 1.500,34.108 C 1.500,16.099 16.099,1.500 34.107,1.500 Z"">
                    <Path.Fill>
                        <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""2223.677,3390.323"" EndPoint=""2223.677,2902.325"">
                            <LinearGradientBrush.GradientStops>
                                <GradientStop Offset=""0.00"" Color=""#ff5a5a5a""/>
                                <GradientStop Offset=""0.53"" Color=""#fffdfdfd""/>
                                <GradientStop Offset=""1.00"" Color=""#ff5a5a5a""/>
                            </LinearGradientBrush.GradientStops>
                            <LinearGradientBrush.Transform>
                                <MatrixTransform Matrix=""0.134,0.000,0.000,0.134,-263.059,-386.359"" />
                            </LinearGradientBrush.Transform>
                        </LinearGradientBrush>
                    </Path.Fill>
                </Path>
                <Path Fill=""#ff000000"" Stroke=""#ff2a2928"" Data=""F1 M 19.942,49.342 L 30.499,33.439 L 20.877,18.873 L 28.094,18.873 L 34.107,27.960 L 40.121,18.873 L 47.337,18.873 L 37.715,33.439 L 48.273,49.342 L 40.789,49.342 L 34.107,38.919 L 27.292,49.342 L 19.942,49.342 Z""/>
            </Canvas>
        </Viewbox>";

            /// <summary>
            /// Draws a light page shape and a black figure group in a 17.85 by 22.32 space, then
            /// turns the Canvas 270 degrees about (8.925,11.16), the centre set by
            /// RenderTransformOrigin 0.5,0.5; the empty Scale, Skew and Translate entries are
            /// identities. Being a render transform, the turn leaves layout alone, so the Viewbox
            /// still fits a box 17.85 wide and 22.32 tall. The turned drawing is 22.32 wide and
            /// 17.85 tall, extending (22.32-17.85)/2 = 2.235 past that box on the left and right.
            /// The black path has no F prefix, so it fills by EvenOdd, and areas covered by an even
            /// number of its figures stay empty.
            /// </summary>
            public const string IconFlowsheet = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	                <Canvas Width=""17.850"" Height=""22.320"" RenderTransformOrigin=""0.5,0.5"">
                        <Canvas.RenderTransform>
			                <TransformGroup>
				                 <ScaleTransform/>
				                 <SkewTransform/>
				                 <RotateTransform Angle=""270""/>
				                 <TranslateTransform/>
			                </TransformGroup>
		                </Canvas.RenderTransform>
		                <Path StrokeThickness=""0.6"" Stroke=""#ff191917"" StrokeMiterLimit=""1.0"" Fill=""#ffebebeb"" Data="" M 1.809,0.655 L 2.885,1.050 L 11.709,0.906 L 16.337,5.031 L 16.875,9.156 L 16.730,20.743 L 1.306,21.281 L 1.271,3.453 L 1.809,0.655 Z""/>
		                <Path Fill=""#ff000000"" Data="" M 15.623,8.925 L 8.925,8.925 L 8.925,2.228 L 2.239,2.228 L 2.239,20.077 L 15.623,20.077 L 15.623,8.925 Z M 11.164,6.698 L 15.623,6.698 C 15.623,6.421 15.592,6.179 15.529,5.973 C 15.471,5.762 15.404,5.586 15.338,5.449 C 15.252,5.289 15.162,5.149 15.061,5.028 L 12.834,2.891 C 12.713,2.770 12.572,2.656 12.412,2.559 C 12.271,2.477 12.101,2.399 11.890,2.329 C 11.683,2.263 11.441,2.228 11.164,2.228 L 11.164,6.698 L 11.164,6.698 Z M 13.384,1.119 C 13.945,1.678 14.507,2.231 15.061,2.789 C 15.619,3.343 16.177,3.905 16.742,4.467 C 17.016,4.751 17.229,5.028 17.382,5.310 C 17.534,5.586 17.644,5.863 17.714,6.144 C 17.783,6.421 17.822,6.698 17.834,6.975 C 17.846,7.256 17.850,7.532 17.850,7.806 L 17.850,21.196 C 17.850,21.349 17.822,21.493 17.764,21.626 C 17.706,21.758 17.628,21.879 17.526,21.980 C 17.421,22.082 17.304,22.164 17.171,22.227 C 17.039,22.289 16.895,22.316 16.742,22.320 L 1.120,22.320 C 0.968,22.316 0.823,22.289 0.687,22.227 C 0.547,22.164 0.430,22.082 0.324,21.980 C 0.223,21.879 0.145,21.758 0.086,21.626 C 0.027,21.493 0.000,21.349 0.000,21.196 L 0.000,1.119 C 0.000,0.808 0.109,0.542 0.324,0.324 C 0.542,0.109 0.808,0.000 1.120,0.000 L 10.045,0.000 C 10.325,0.000 10.606,0.004 10.883,0.016 C 11.164,0.027 11.441,0.066 11.718,0.137 C 11.999,0.207 12.275,0.316 12.553,0.468 C 12.830,0.620 13.106,0.839 13.384,1.119 L 13.384,1.119 Z""/>
	                </Canvas>
                </Viewbox>";

            /// <summary>
            /// Draws one open, stroke-only polyline in a 48 by 48 space. The inner layer is
            /// translated by y -1004.3622, which brings the path's large y values into view: the
            /// start (4.1108,1047.5259) lands at (4.11,43.16). Adding the relative steps gives
            /// (19.59,43.16), then (19.47,7.50), then (39.05,7.50), so the line runs right along
            /// the bottom, up, then right along the top. There is no Fill and no closing z, so only
            /// the 4-wide flat-capped stroke shows. The translation is a render transform and does
            /// not change the 48 by 48 size that the Viewbox scales.
            /// </summary>
            public const string ConnectorIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
                    <Canvas Name=""svg2"" Width=""48"" Height=""48"">
                        <Canvas Name=""layer1"">
                            <Canvas.RenderTransform>
                                <TranslateTransform X=""0"" Y=""-1004.3622"" />
                            </Canvas.RenderTransform>
                            <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2985"" StrokeThickness=""4"" Stroke=""#FF000000"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                                <Path.Data>
                                    <PathGeometry Figures=""m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0"" FillRule=""NonZero"" />
                                </Path.Data>
                            </Path>
                        </Canvas>
                    </Canvas>
                </Viewbox>";

            /// <summary>
            /// Unlike every other constant here, the root is a LinearGradientBrush rather than a
            /// Viewbox, so parsing it yields a brush to paint with, not a visual, and the string
            /// carries no XML declaration. MappingMode is not set, so it keeps the default
            /// RelativeToBoundingBox: StartPoint 0,0 and EndPoint 0,1 are fractions of whatever
            /// area the brush fills, running from top to bottom. On an element 200 units tall, for
            /// example, the colour at y 50 is a quarter of the way from #FFFAFBE9 to #FF6495ED, and
            /// the same quarter-way point applies at any height.
            /// </summary>
            public const string ShapeGradientBrush = @"<LinearGradientBrush xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" EndPoint=""0,1"" StartPoint=""0,0"">
                   <LinearGradientBrush.GradientStops>
                     <GradientStop Color=""#FFFAFBE9"" Offset=""0"" />
                     <GradientStop Color=""#FF6495ED"" Offset=""1"" />
                  </LinearGradientBrush.GradientStops>
              </LinearGradientBrush>";

            public const string FluidDefaultIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
               <Canvas Width=""128"" Height=""128"">
                  <Path
                     Name=""rect2388""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Fill=""#FFACACAC""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""0"">
                     <Path.Data>
                        <PathGeometry Figures=""m21.886 68.078l82.053 0l0 39.736c-0.822 5.747 1.955 13.019 -14.511 12.148l-54.144 0c-8.499 0.305 -13.769 -4.303 -13.397 -12.623l0 -39.261z"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3165""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 38.947c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3167""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 58.389c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3169""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 77.830c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3171""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m99.937 97.271c-19.441 0 -19.441 0 -19.441 0"" FillRule=""evenodd""/>
                     </Path.Data>
                  </Path>
                  <Path
                     Name=""path3639""
                     xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
                     Stroke=""#FF000000""
                     StrokeEndLineCap=""Round""
                     StrokeLineJoin=""Round""
                     StrokeMiterLimit=""4""
                     StrokeStartLineCap=""Round""
                     StrokeThickness=""6"">
                     <Path.Data>
                        <PathGeometry Figures=""m12.750 8.972l99.198 0.343c-4.965 5.632 -7.715 6.222 -7.715 13.802l0.343 80.649c0 12.639 -4.430 17.583 -14.896 18.271c-7.932 0 -45.702 -0.086 -54.650 -0.123c-11.244 0.139 -14.907 -5.062 -13.876 -18.148l0 -81.680c0 -5.173 -4.469 -8.513 -8.403 -13.114z"" FillRule=""nonzero""/>
                     </Path.Data>
                  </Path>
               </Canvas>
            </Viewbox>";

            /// <summary>
            /// Draws a diamond with corners at (50,2.5), (97.5,50), (50,97.5) and (2.5,50), then a
            /// letter P over it, because the TextBlock comes later in the markup. The ramp maps
            /// StartPoint (100,-166.276) to (46.25, 112.526) and EndPoint (100,-33.697) to (46.25,
            /// -20.053), a span of 132.579 units like CompressorIcon's. The diamond's bottom at y
            /// 97.5 lies about 11% along the ramp and its top at y 2.5 about 83%, so the darkest
            /// ends stay outside the shape. The TextBlock sits at (33,18) in a 60 by 60 box with
            /// FontSize 60, and the glyph's exact place follows from the font's metrics.
            /// </summary>
            public const string PortDefaultIcon = @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""5"" Stroke=""#ff000000"" StrokeMiterLimit=""1.0"" Data="" M 50,2.5 L 97.5,50 L 50,97.5 L 2.5,50 Z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""100.000,-166.276"" EndPoint=""100.000,-33.697"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-53.750,-53.750"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
		            <TextBlock  Width=""60"" Height=""60"" Canvas.Left=""33"" Canvas.Top=""18"" FontFamily=""Arial"" FontSize=""60"" FontStyle=""normal"" FontWeight=""SemiBold"" Foreground=""#FF000000"" TextWrapping=""Wrap"">P</TextBlock>
	            </Canvas>
            </Viewbox>";
      }
}
