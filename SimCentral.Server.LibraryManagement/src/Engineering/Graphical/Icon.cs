/*
 * Holds icon artwork as compile-time string constants, each a complete XAML document whose root is
 * a Viewbox in the WPF presentation namespace, wrapping a fixed-size Canvas of shapes;
 * ShapeGradientBrush alone has a brush as its root. Nothing in the class parses, checks or
 * combines these strings, so each one must be well-formed XAML for XamlReader by itself. Because
 * they are const, their text is copied into every assembly that references them when that assembly
 * is compiled, so changed markup reaches a caller only after the caller is rebuilt. The strings
 * share no state and depend on no call order.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Graphical
{
    /// <summary>
    /// Represents set of constant strings that contain the <see cref="System.Windows.Markup.XamlReader"/>-friendly XML
    /// markup for icons that are safe to use in the client UI.
    /// </summary>
    public static class Icon
    {
        #region Illustrated Model Elements

#pragma warning disable S103 // This class is a collection of big multi-line string constants. It cannot be restructured any other way.

        /// <summary>
        /// The XML declaration must stay the very first characters of the string, because any text
        /// before it makes the document malformed. The Canvas Width and Height of 100 give the
        /// Viewbox the box it scales uniformly; a Canvas reports no size from its children, so
        /// without them nothing would show. Data has no F prefix, so the even-odd fill rule
        /// applies. The brush Matrix (1,0,0,-1,-286.729,-485) flips y and shifts: StartPoint
        /// (302.354,-546.078) maps to (15.625, 61.078) and EndPoint to (84.373, 61.078). The
        /// grey-white-grey ramp therefore runs across x, and is brightest at offset 0.53, which is
        /// x ≈ 52.06.
        /// </summary>
        public const string DrumIcon = 
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "            <Canvas Width=\"100\" Height=\"100\">\r\n" +
            "\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#FF000000\" StrokeLineJoin=\"Round\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" Data=\"m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z\">\r\n" +
            "\t\t\t            <Path.Fill>\r\n" +
            "\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t            </LinearGradientBrush>\r\n" +
            "\t\t\t            </Path.Fill>\r\n" +
            "\t\t            </Path>\r\n" +
            "\t            </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// Each keyed brush declares xmlns:x itself because x:Key lives in that namespace and the
        /// root binds only the presentation namespace; without the declaration the prefix is
        /// unbound and parsing fails. Paths reach brushes through StaticResource, so a renamed key
        /// must also be renamed where it is used. Stretch Fill scales the 24×24 canvas on each axis
        /// independently, and IsHitTestVisible False lets mouse input pass through. The layer4
        /// Canvas is drawn before layer3, so layer3's black shapes sit on top. Name values must
        /// stay unique within this string, because one XAML namescope rejects duplicates.
        /// </summary>
        public const string ValveIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" IsHitTestVisible=\"False\" Stretch=\"Fill\">\r\n" +
            "                <Canvas Name=\"svg2381\" Width=\"24\" Height=\"24\">\r\n" +
            "                    <Canvas.Resources>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient2435\" MappingMode=\"RelativeToBoundingBox\" StartPoint=\"0,0\" EndPoint=\"1,1\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF000000\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3349\" MappingMode=\"RelativeToBoundingBox\" StartPoint=\"0,0\" EndPoint=\"1,1\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3333\" MappingMode=\"RelativeToBoundingBox\" StartPoint=\"0,0\" EndPoint=\"1,1\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3311\" MappingMode=\"RelativeToBoundingBox\" StartPoint=\"0,0\" EndPoint=\"1,1\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3296\" MappingMode=\"RelativeToBoundingBox\" StartPoint=\"0,0\" EndPoint=\"1,1\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3302\" MappingMode=\"Absolute\" StartPoint=\"4,20\" EndPoint=\"4,6\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3317\" MappingMode=\"Absolute\" StartPoint=\"4,19\" EndPoint=\"4,9\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3330\" MappingMode=\"Absolute\" StartPoint=\"4,20\" EndPoint=\"4,6\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                            <LinearGradientBrush.Transform>\r\n" +
            "                                <MatrixTransform Matrix=\"-1 0 0 1 24.479169 0\" />\r\n" +
            "                            </LinearGradientBrush.Transform>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3332\" MappingMode=\"Absolute\" StartPoint=\"4,19\" EndPoint=\"4,9\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                            <LinearGradientBrush.Transform>\r\n" +
            "                                <MatrixTransform Matrix=\"-1 0 0 1 24.479169 0\" />\r\n" +
            "                            </LinearGradientBrush.Transform>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3342\" MappingMode=\"Absolute\" StartPoint=\"4,20\" EndPoint=\"4,6\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                            <LinearGradientBrush.Transform>\r\n" +
            "                                <TranslateTransform X=\"0.2395845\" Y=\"0\" />\r\n" +
            "                            </LinearGradientBrush.Transform>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3344\" MappingMode=\"Absolute\" StartPoint=\"4,19\" EndPoint=\"4,9\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                            <LinearGradientBrush.Transform>\r\n" +
            "                                <TranslateTransform X=\"0.2395845\" Y=\"0\" />\r\n" +
            "                            </LinearGradientBrush.Transform>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient2419\" MappingMode=\"Absolute\" StartPoint=\"18,18\" EndPoint=\"21,12\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3195\" MappingMode=\"Absolute\" StartPoint=\"6,18\" EndPoint=\"3,12\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <!--Unknown tag: inkscape:perspective-->\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient3339\" MappingMode=\"Absolute\" StartPoint=\"12,9\" EndPoint=\"12,4\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF333333\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                        <LinearGradientBrush xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" x:Key=\"linearGradient2441\" MappingMode=\"Absolute\" StartPoint=\"12,9\" EndPoint=\"12,6\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStopCollection>\r\n" +
            "                                    <GradientStop Color=\"#FF000000\" Offset=\"0\" />\r\n" +
            "                                    <GradientStop Color=\"#FFFFFFFF\" Offset=\"1\" />\r\n" +
            "                                </GradientStopCollection>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                    </Canvas.Resources>\r\n" +
            "                    <Canvas Name=\"layer4\">\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path3305\" Fill=\"{StaticResource linearGradient3195}\" Stroke=\"{StaticResource linearGradient3195}\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 1.4285325 9.7042515 L 6.1113296 12.491215 L 10.822681 15.278179 L 6.1113296 18.065142 L 1.4285325 20.852106 L 1.4285325 15.278179 L 1.4285325 9.7042515 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path3328\" Fill=\"{StaticResource linearGradient2419}\" Stroke=\"{StaticResource linearGradient2419}\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 22.571467 9.7042515 L 17.88867 12.491215 L 13.177319 15.278179 L 17.88867 18.065142 L 22.571467 20.852106 L 22.571467 15.278179 L 22.571467 9.7042515 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path3341\" Fill=\"{StaticResource linearGradient2441}\" Stroke=\"{StaticResource linearGradient2441}\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\" Opacity=\"1\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 8.125 7.3141695 C 10.426668 5.765008 12.934168 5.3479248 15.875 7.3141695 L 15.875 9.125 L 8.125 9.125 L 8.125 7.3141695 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                    </Canvas>\r\n" +
            "                    <Canvas Name=\"layer3\">\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path2474\" Fill=\"#FF000000\" Stroke=\"#FF000000\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 0.42915507 7.9440639 L 0.42915507 8.8241577 L 0.42915507 15.278179 L 0.42915507 21.7322 L 0.42915507 22.612294 L 1.1715497 22.172247 L 6.6252951 18.945236 L 12.050486 15.718226 L 12.792882 15.278179 L 12.050486 14.838132 L 6.6252951 11.611121 L 1.1715497 8.3841108 L 0.42915507 7.9440639 z M 1.4285325 9.7042515 L 6.1113296 12.491215 L 10.822681 15.278179 L 6.1113296 18.065142 L 1.4285325 20.852106 L 1.4285325 15.278179 L 1.4285325 9.7042515 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path3326\" Fill=\"#FF000000\" Stroke=\"#FF000000\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 23.570844 7.9440639 L 23.570844 8.8241577 L 23.570844 15.278179 L 23.570844 21.7322 L 23.570844 22.612294 L 22.82845 22.172247 L 17.374704 18.945236 L 11.949513 15.718226 L 11.207118 15.278179 L 11.949513 14.838132 L 17.374704 11.611121 L 22.82845 8.3841108 L 23.570844 7.9440639 z M 22.571467 9.7042515 L 17.88867 12.491215 L 13.177319 15.278179 L 17.88867 18.065142 L 22.571467 20.852106 L 22.571467 15.278179 L 22.571467 9.7042515 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"rect3255\" Fill=\"#FF000000\" Stroke=\"#FF000000\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\" Opacity=\"1\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 11.03125 10.09375 L 11.03125 15.15625 L 12.96875 15.15625 L 12.9375 10.09375 L 11.03125 10.09375 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                        <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path2443\" Fill=\"#FF000000\" Stroke=\"#FF000000\" StrokeThickness=\"1\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\" Opacity=\"1\">\r\n" +
            "                            <Path.Data>\r\n" +
            "                                <PathGeometry Figures=\"M 7.15625 6.786154 L 7.15625 10.09375 L 16.84375 10.09375 L 16.84375 6.786154 C 13.84842 4.7283873 10.68413 4.1574803 7.15625 6.786154 z M 8.125 7.3141695 C 10.426668 5.765008 12.934168 5.3479248 15.875 7.3141695 L 15.875 9.125 L 8.125 9.125 L 8.125 7.3141695 z\" FillRule=\"nonzero\" />\r\n" +
            "                            </Path.Data>\r\n" +
            "                        </Path>\r\n" +
            "                    </Canvas>\r\n" +
            "                </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// In path2474 the inner triangle runs in the opposite direction to the outer one. Under
        /// the nonzero rule their windings cancel inside it, so only the ring is black and
        /// path3305's gradient triangle, which has the same coordinates, shows through. Reversing
        /// the inner point order would fill it black. The Mixer brush Matrix flips y: StartPoint
        /// maps to (306.636 − 256.636, 441.220 − 346.220) = (50, 95), and EndPoint maps to (50, 5).
        /// So the fill shades along the canvas centre line, white at offset 0.52, which is y = 95 −
        /// 0.52 × 90 = 48.2. F1 selects the nonzero fill rule.
        /// </summary>
        public const string MixerIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t        <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t        <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 10.256,10.909 C 11.531,3.431 15.629,3.934 20.829,7.556 C 42.058,19.761 63.291,31.966 84.520,44.171 C 91.294,47.881 91.484,51.591 85.485,55.300 L 22.911,91.510 C 14.240,97.316 9.620,96.152 10.256,85.943 L 10.256,10.909 L 10.256,10.909 Z\">\r\n" +
            "\t\t\t        <Path.Fill>\r\n" +
            "\t\t\t\t        <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"306.636,-441.220\" EndPoint=\"306.636,-351.220\">\r\n" +
            "\t\t\t\t\t        <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t        <GradientStop Offset=\"0.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t\t        <GradientStop Offset=\"0.52\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t        <GradientStop Offset=\"1.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t        </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t        <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t        <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-256.636,-346.220\" />\r\n" +
            "\t\t\t\t\t        </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t        </LinearGradientBrush>\r\n" +
            "\t\t\t        </Path.Fill>\r\n" +
            "\t\t        </Path>\r\n" +
            "\t        </Canvas>\r\n" +
            "        </Viewbox>"
                ;

        /// <summary>
        /// The canvas is 96.763 by 63.315, and Stretch Fill stretches each axis to the container
        /// separately, so the shape's proportions follow the host rather than this box.
        /// IsHitTestVisible False lets input reach elements underneath. The Matrix
        /// (1,0,0,-1,-451,331) maps StartPoint (499.381, 268.685) to (48.381, 62.315) and EndPoint
        /// to (48.381, 1.000). That gives a vertical ramp centred on half the canvas width, 96.763
        /// / 2 ≈ 48.381. The 2.0 stroke's half width, 1.0, matches the leftmost x of 1.000, so the
        /// outline stays inside the box.
        /// </summary>
        public const string BoundaryIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" IsHitTestVisible=\"False\" Stretch=\"Fill\">\r\n" +
            "                <Canvas Width=\"96.763\" Height=\"63.315\">\r\n" +
            "                    <Path StrokeThickness=\"2.0\" Stroke=\"#ff231f20\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 66.419,50.108 L 15.346,49.937 C 0.819,50.045 1.000,50.556 1.000,38.439 L 1.000,23.354 C 1.000,12.936 2.369,13.806 11.023,13.680 L 66.529,13.680 L 66.529,7.325 C 66.529,-1.712 66.024,-0.159 72.274,6.299 L 86.253,20.743 C 97.781,32.655 99.226,29.209 88.397,40.394 L 72.737,56.569 C 65.243,64.310 66.419,64.918 66.419,54.141 L 66.419,50.108 L 66.419,50.108 Z\">\r\n" +
            "                        <Path.Fill>\r\n" +
            "                            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"499.381,268.685\" EndPoint=\"499.381,330.000\">\r\n" +
            "                                <LinearGradientBrush.GradientStops>\r\n" +
            "                                    <GradientStop Offset=\"0.00\" Color=\"#ff323232\"/>\r\n" +
            "                                    <GradientStop Offset=\"0.52\" Color=\"#ffffffff\"/>\r\n" +
            "                                    <GradientStop Offset=\"1.00\" Color=\"#ff323232\"/>\r\n" +
            "                                </LinearGradientBrush.GradientStops>\r\n" +
            "                                <LinearGradientBrush.Transform>\r\n" +
            "                                    <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-451.000,331.000\" />\r\n" +
            "                                </LinearGradientBrush.Transform>\r\n" +
            "                            </LinearGradientBrush>\r\n" +
            "                        </Path.Fill>\r\n" +
            "                    </Path>\r\n" +
            "                </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// Data holds three figures filled by the nonzero rule (F1). The Matrix
        /// (1,0,0,-1,-248.938,-393.208) maps StartPoint to (50, 60.397) and EndPoint to (50,
        /// 39.603), so the gradient spans the body, whose long edges lie near y 39.6 and 60.3.
        /// White sits at offset 0.52, which is y = 60.397 − 0.52 × 20.794 ≈ 49.58, and the
        /// #ff323232 dark grey is at both edges. The differing indentation inside the string is
        /// whitespace between elements and does not affect parsing.
        /// </summary>
        public const string PipeIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "               <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t            <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 92.455,52.628 C 94.066,49.696 93.443,42.889 89.858,39.888 C 87.941,41.540 86.940,43.176 87.267,45.255 C 87.722,48.155 89.897,50.466 92.455,52.628 L 92.455,52.628 Z M 13.119,53.852 C 13.801,56.121 13.184,57.670 12.069,58.858 C 10.446,60.590 10.182,60.577 8.567,59.002 C 5.216,55.735 5.690,51.520 7.287,47.133 C 9.832,48.890 12.047,50.643 13.119,53.852 L 13.119,53.852 Z M 5.052,43.301 C 4.693,41.231 6.117,39.783 11.401,39.662 L 87.313,39.603 C 80.467,46.750 94.208,52.720 94.957,56.640 C 95.173,57.767 94.618,59.762 92.078,60.146 C 88.938,60.620 87.535,60.277 84.322,60.275 L 12.347,60.253 C 19.193,53.105 5.802,47.222 5.052,43.301 L 5.052,43.301 Z\">\r\n" +
            "\t\t\t            <Path.Fill>\r\n" +
            "\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"298.938,-453.605\" EndPoint=\"298.938,-432.811\">\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.52\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-248.938,-393.208\" />\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t            </LinearGradientBrush>\r\n" +
            "\t\t\t            </Path.Fill>\r\n" +
            "\t\t            </Path>\r\n" +
            "\t            </Canvas>\r\n" +
            "              </Viewbox>"
                ;

        /// <summary>
        /// The path mirrors MixerIcon about x = 50: each x here is 100 minus the Mixer's x, for
        /// example 89.744 against 10.256. The Matrix (-1,0,0,-1,356.637,-346.220) negates both
        /// axes. StartPoint (306.637,-441.220) therefore maps to (−306.637 + 356.637, 441.220 −
        /// 346.220) = (50, 95), and EndPoint maps to (50, 5). This is the same vertical ramp the
        /// Mixer gets, so the mirrored shape keeps identical shading.
        /// </summary>
        public const string SplitterIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t                <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 89.744,10.909 C 88.470,3.431 84.372,3.934 79.172,7.556 C 57.942,19.761 36.710,31.966 15.481,44.171 C 8.707,47.881 8.517,51.591 14.516,55.300 L 77.090,91.510 C 85.761,97.316 90.381,96.152 89.744,85.943 L 89.744,10.909 L 89.744,10.909 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"306.637,-441.220\" EndPoint=\"306.637,-351.220\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.52\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ff323232\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"-1.000,0.000,0.000,-1.000,356.637,-346.220\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\t                </Canvas>\r\n" +
            "                </Viewbox>"
                ;

        /// <summary>
        /// The three Paths are drawn in order, so the circle-and-outlet path covers the base and
        /// the rectangle covers both. All three share the Matrix (1,0,0,-1,-291.75,-299.481). For
        /// the rectangle, StartPoint maps to (25.504, 50.438) and EndPoint to (25.504, 35.579),
        /// exactly its y edges. The Canvas RenderTransform scales by 0.8 about (50,70), so (95,
        /// 16.347) moves to (50 + 0.8 × 45, 70 − 0.8 × 53.653) = (86, 27.08). A RenderTransform
        /// does not change layout, so the Viewbox still scales the full 100×100 box and the drawing
        /// sits smaller inside it.
        /// </summary>
        public const string PumpIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t                <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 7.691,77.304 C 36.083,49.650 54.414,43.591 87.982,77.304 L 87.982,83.783 L 7.691,83.783 L 7.691,77.304 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"339.586,-383.268\" EndPoint=\"339.586,-353.714\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-291.750,-299.481\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 48.791,16.216 C 49.888,16.216 50.969,16.282 52.035,16.405 L 52.035,16.347 L 95.000,16.347 L 95.000,32.053 L 73.958,32.053 C 75.713,35.707 76.698,39.801 76.698,44.125 C 76.698,59.538 64.203,72.033 48.791,72.033 C 33.376,72.033 20.881,59.538 20.881,44.125 C 20.881,28.711 33.376,16.216 48.791,16.216 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"349.689,-372.374\" EndPoint=\"349.689,-314.838\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-291.750,-299.481\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 5.000,50.438 L 46.009,50.438 L 46.009,35.579 L 5.000,35.579 L 5.000,50.438 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"317.254,-349.919\" EndPoint=\"317.254,-335.060\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-291.750,-299.481\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\t\t                <Canvas.RenderTransform>\r\n" +
            "\t\t                  <ScaleTransform CenterX=\"50\" CenterY=\"70\" ScaleX=\"0.8\" ScaleY=\"0.8\" />\r\n" +
            "\t\t                </Canvas.RenderTransform>\r\n" +
            "\t                </Canvas>\r\n" +
            "                </Viewbox>"
                ;

        /// <summary>
        /// Without a Stretch attribute the Viewbox uses its default, Uniform. The translation is a
        /// RenderTransform, so layout, and with it the Viewbox's scaling, still uses the
        /// 1334.6665×1425 box, and only the drawing moves down by 410. The figure starts at
        /// (120.80416, -348.88883), which after the shift lies at y ≈ 61.11, inside the box. The
        /// lowercase m starts a relative figure, and the coordinate pairs after it are implicit
        /// relative line segments, all filled with the nonzero rule.
        /// </summary>
        public const string SumIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" IsHitTestVisible=\"False\">\r\n" +
            "                <Canvas Name=\"svg2\" Width=\"1334.6665\" Height=\"1425\">\r\n" +
            "                    <Canvas.RenderTransform>\r\n" +
            "                        <TranslateTransform X=\"0\" Y=\"410\" />\r\n" +
            "                    </Canvas.RenderTransform>\r\n" +
            "                    <Path Name=\"path2246\" Fill=\"#FF000000\">\r\n" +
            "                        <Path.Data>\r\n" +
            "                            <PathGeometry Figures=\"m 120.80416 -348.88883 1018.13044 0 27.0301 341.3793142 -38.0423 0 c -4.6729 -67.4071502 -16.0188 -118.9643942 -34.0376 -154.6718642 -18.0208 -35.70514 -42.7146 -61.56717 -74.0818 -77.5862 -31.36912 -16.01653 -81.09098 -24.02542 -149.16577 -24.02669 l -463.51502 0 413.4594 530.58954 -470.5228 555.61732 515.57286 0 c 93.43628 2e-4 164.84893 -15.0165 214.23773 -45.0501 49.3868 -30.0331 86.4279 -92.7694 111.1231 -188.20905 l 38.0423 9.00995 -58.0646 410.45601 -1050.16604 0 0 -36.04005 522.58057 -616.68509 -522.58057 -668.74305 0 -36.04004 z\" FillRule=\"NonZero\" />\r\n" +
            "                        </Path.Data>\r\n" +
            "                    </Path>\r\n" +
            "                </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// This has the same geometry, shift and box as SumIcon, but sets Stretch Uniform
        /// explicitly, which matches the default. The TextBlock has no text, so it draws no glyphs,
        /// and its negative Canvas.Left and Top do not enter the Viewbox's measure, because a
        /// Canvas sizes itself only from its own Width and Height. The Name path2246 is also used
        /// in SumIcon, but each string is parsed as its own document with its own namescope, so the
        /// two do not clash.
        /// </summary>
        public const string Sum2Icon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\" IsHitTestVisible=\"False\">\r\n" +
            "                <Canvas Name=\"svg2\" Width=\"1334.6665\" Height=\"1425\">\r\n" +
            "                    <Canvas.RenderTransform>\r\n" +
            "                        <TranslateTransform X=\"0\" Y=\"410\" />\r\n" +
            "                    </Canvas.RenderTransform>\r\n" +
            "                    <Canvas.Resources />\r\n" +
            "                    <TextBlock xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" FontSize=\"12\" FontWeight=\"Normal\" FontFamily=\"Lello\" FontStyle=\"normal\" Foreground=\"#FF000000\" Canvas.Left=\"-471\" Canvas.Top=\"-1472\" Name=\"text2171\" />\r\n" +
            "                    <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path2246\" Fill=\"#FF000000\">\r\n" +
            "                        <Path.Data><PathGeometry Figures=\"m 120.80416 -348.88883 1018.13044 0 27.0301 341.3793142 -38.0423 0 c -4.6729 -67.4071502 -16.0188 -118.9643942 -34.0376 -154.6718642 -18.0208 -35.70514 -42.7146 -61.56717 -74.0818 -77.5862 -31.36912 -16.01653 -81.09098 -24.02542 -149.16577 -24.02669 l -463.51502 0 413.4594 530.58954 -470.5228 555.61732 515.57286 0 c 93.43628 2e-4 164.84893 -15.0165 214.23773 -45.0501 49.3868 -30.0331 86.4279 -92.7694 111.1231 -188.20905 l 38.0423 9.00995 -58.0646 410.45601 -1050.16604 0 0 -36.04005 522.58057 -616.68509 -522.58057 -668.74305 0 -36.04004 z\" FillRule=\"NonZero\" /></Path.Data>\r\n" +
            "                    </Path>\r\n" +
            "                </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// The body rectangle spans x 4.771 to 95.229 and y 27.156 to 95. Its brush uses the same
        /// points and Matrix as DrumIcon, so it ramps across x from 15.625 to 84.373. The roof
        /// brush maps StartPoint (336.784,-489.880) to (50.055, 4.88) and EndPoint to (50.055,
        /// 27.163). It runs from dark at the roof's top to white at its base, which meets the body
        /// at y ≈ 27.16. The two stroke-only vertical lines, at x 36.315 and 64.131, come last, so
        /// they are drawn over the body.
        /// </summary>
        public const string TankIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t                <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" StrokeLineJoin=\"Round\" Data=\" M 4.771,95.000 L 95.229,95.000 L 95.229,27.156 L 4.771,27.156 L 4.771,95.000 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"302.354,-546.078\" EndPoint=\"371.102,-546.078\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeStartLineCap=\"Round\" StrokeEndLineCap=\"Round\" StrokeLineJoin=\"Round\" Data=\" M 4.883,27.061 L 95.229,27.154 C 93.613,14.061 77.815,5.666 51.881,5.037 C 24.150,4.365 9.060,12.861 4.883,27.061 Z\">\r\n" +
            "\t\t\t                <Path.Fill>\r\n" +
            "\t\t\t\t                <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"336.784,-489.880\" EndPoint=\"336.784,-512.163\">\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t                <GradientStop Offset=\"1.00\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t                <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t                <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-286.729,-485.000\" />\r\n" +
            "\t\t\t\t\t                </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t                </LinearGradientBrush>\r\n" +
            "\t\t\t                </Path.Fill>\r\n" +
            "\t\t                </Path>\r\n" +
            "\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 36.315,27.156 L 36.315,95.000\"/>\r\n" +
            "\r\n" +
            "\t\t                <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 64.131,27.156 L 64.131,95.000\"/>\r\n" +
            "\t                </Canvas>\r\n" +
            "                </Viewbox>"
                ;

        /// <summary>
        /// The Matrix (1,0,0,-1,-248.440,-371.835) maps StartPoint to (49.999, 116.277) and
        /// EndPoint to (49.999, -16.302), a span of 132.579 that reaches past both canvas edges.
        /// The path covers only y 5 to 95, so just the middle of the ramp shows. White at offset
        /// 0.53 lands at y = 116.277 − 0.53 × 132.579 ≈ 46.01. At the bottom vertex, y = 95, the
        /// colour sits about 16% of the way from dark grey to white, so the edges never reach the
        /// darkest stop.
        /// </summary>
        public const string CompressorIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t            <Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "\t\t            <Path StrokeThickness=\"2.5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 11.744,5.000 L 88.345,33.949 L 88.345,66.104 L 11.654,95.000 L 11.744,5.000 Z\">\r\n" +
            "\t\t\t            <Path.Fill>\r\n" +
            "\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"298.439,-488.112\" EndPoint=\"298.439,-355.533\">\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-248.440,-371.835\" />\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t            </LinearGradientBrush>\r\n" +
            "\t\t\t            </Path.Fill>\r\n" +
            "\t\t            </Path>\r\n" +
            "\t            </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        #endregion Illustrated Model Elements

        #region Connector and Port types

        /// <summary>
        /// The circle is centred at (34.107, 34.108) with radius 32.607. The 3.0 stroke adds 1.5
        /// outside, so the outer edge reaches 34.107 from the centre, and the 68.214 canvas holds
        /// the full stroke edge to edge. The Matrix scales by 0.134: StartPoint y becomes 3390.323
        /// × 0.134 − 386.359 ≈ 67.944, EndPoint y becomes about 2.553, and x becomes about 34.914.
        /// The solid black second Path is drawn after the circle, so it lies on top.
        /// IsHitTestVisible False passes input through.
        /// </summary>
        public const string FluidPortIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "        <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" IsHitTestVisible=\"False\">\r\n" +
            "            <Canvas Width=\"68.214\" Height=\"68.215\">\r\n" +
            "                <Path StrokeThickness=\"3.0\" Stroke=\"#ff2a2928\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 34.107,1.500 C 52.116,1.500 66.714,16.099 66.714,34.108 C 66.714,52.116 52.116,66.715 34.107,66.715 C 16.099,66.715 1.500,52.116 1.500,34.108 C 1.500,16.099 16.099,1.500 34.107,1.500 Z\">\r\n" +
            "                    <Path.Fill>\r\n" +
            "                        <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"2223.677,3390.323\" EndPoint=\"2223.677,2902.325\">\r\n" +
            "                            <LinearGradientBrush.GradientStops>\r\n" +
            "                                <GradientStop Offset=\"0.00\" Color=\"#ff5a5a5a\"/>\r\n" +
            "                                <GradientStop Offset=\"0.53\" Color=\"#fffdfdfd\"/>\r\n" +
            "                                <GradientStop Offset=\"1.00\" Color=\"#ff5a5a5a\"/>\r\n" +
            "                            </LinearGradientBrush.GradientStops>\r\n" +
            "                            <LinearGradientBrush.Transform>\r\n" +
            "                                <MatrixTransform Matrix=\"0.134,0.000,0.000,0.134,-263.059,-386.359\" />\r\n" +
            "                            </LinearGradientBrush.Transform>\r\n" +
            "                        </LinearGradientBrush>\r\n" +
            "                    </Path.Fill>\r\n" +
            "                </Path>\r\n" +
            "                <Path Fill=\"#ff000000\" Stroke=\"#ff2a2928\" Data=\"F1 M 19.942,49.342 L 30.499,33.439 L 20.877,18.873 L 28.094,18.873 L 34.107,27.960 L 40.121,18.873 L 47.337,18.873 L 37.715,33.439 L 48.273,49.342 L 40.789,49.342 L 34.107,38.919 L 27.292,49.342 L 19.942,49.342 Z\"/>\r\n" +
            "            </Canvas>\r\n" +
            "        </Viewbox>"
                ;

        #endregion Connector and Port types

        #region Default icons for flowsheet elements

        /// <summary>
        /// RenderTransformOrigin 0.5,0.5 rotates about the canvas centre (8.925, 11.16). The empty
        /// Scale, Skew and Translate entries are identity transforms, so the group amounts to a
        /// 270° rotation. For that angle a WPF point offset (x, y) becomes (y, −x), so the
        /// top-centre offset (0, −11.16) moves to (−11.16, 0), landing at x = −2.235. Layout still
        /// uses the unrotated 17.85×22.32 box. In the black path, which has no F prefix and so
        /// fills even-odd, the two inner figures inside the outer outline stay unfilled, and the
        /// light path drawn first shows through.
        /// </summary>
        public const string IconFlowsheet =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t                <Canvas Width=\"17.850\" Height=\"22.320\" RenderTransformOrigin=\"0.5,0.5\">\r\n" +
            "                        <Canvas.RenderTransform>\r\n" +
            "\t\t\t                <TransformGroup>\r\n" +
            "\t\t\t\t                 <ScaleTransform/>\r\n" +
            "\t\t\t\t                 <SkewTransform/>\r\n" +
            "\t\t\t\t                 <RotateTransform Angle=\"270\"/>\r\n" +
            "\t\t\t\t                 <TranslateTransform/>\r\n" +
            "\t\t\t                </TransformGroup>\r\n" +
            "\t\t                </Canvas.RenderTransform>\r\n" +
            "\t\t                <Path StrokeThickness=\"0.6\" Stroke=\"#ff191917\" StrokeMiterLimit=\"1.0\" Fill=\"#ffebebeb\" Data=\" M 1.809,0.655 L 2.885,1.050 L 11.709,0.906 L 16.337,5.031 L 16.875,9.156 L 16.730,20.743 L 1.306,21.281 L 1.271,3.453 L 1.809,0.655 Z\"/>\r\n" +
            "\t\t                <Path Fill=\"#ff000000\" Data=\" M 15.623,8.925 L 8.925,8.925 L 8.925,2.228 L 2.239,2.228 L 2.239,20.077 L 15.623,20.077 L 15.623,8.925 Z M 11.164,6.698 L 15.623,6.698 C 15.623,6.421 15.592,6.179 15.529,5.973 C 15.471,5.762 15.404,5.586 15.338,5.449 C 15.252,5.289 15.162,5.149 15.061,5.028 L 12.834,2.891 C 12.713,2.770 12.572,2.656 12.412,2.559 C 12.271,2.477 12.101,2.399 11.890,2.329 C 11.683,2.263 11.441,2.228 11.164,2.228 L 11.164,6.698 L 11.164,6.698 Z M 13.384,1.119 C 13.945,1.678 14.507,2.231 15.061,2.789 C 15.619,3.343 16.177,3.905 16.742,4.467 C 17.016,4.751 17.229,5.028 17.382,5.310 C 17.534,5.586 17.644,5.863 17.714,6.144 C 17.783,6.421 17.822,6.698 17.834,6.975 C 17.846,7.256 17.850,7.532 17.850,7.806 L 17.850,21.196 C 17.850,21.349 17.822,21.493 17.764,21.626 C 17.706,21.758 17.628,21.879 17.526,21.980 C 17.421,22.082 17.304,22.164 17.171,22.227 C 17.039,22.289 16.895,22.316 16.742,22.320 L 1.120,22.320 C 0.968,22.316 0.823,22.289 0.687,22.227 C 0.547,22.164 0.430,22.082 0.324,21.980 C 0.223,21.879 0.145,21.758 0.086,21.626 C 0.027,21.493 0.000,21.349 0.000,21.196 L 0.000,1.119 C 0.000,0.808 0.109,0.542 0.324,0.324 C 0.542,0.109 0.808,0.000 1.120,0.000 L 10.045,0.000 C 10.325,0.000 10.606,0.004 10.883,0.016 C 11.164,0.027 11.441,0.066 11.718,0.137 C 11.999,0.207 12.275,0.316 12.553,0.468 C 12.830,0.620 13.106,0.839 13.384,1.119 L 13.384,1.119 Z\"/>\r\n" +
            "\t                </Canvas>\r\n" +
            "                </Viewbox>"
                ;

        /// <summary>
        /// The inner Canvas shifts its content up by 1004.3622. The relative figure visits (4.111,
        /// 1047.526), (19.587, 1047.526), (19.466, 1011.858) and (39.053, 1011.858), which after
        /// the shift sit at y ≈ 43.16 and 7.50, inside the 48×48 box. The figure is left open, with
        /// no z, and the Path has no Fill, so only the 4-wide stroke draws. Neither Canvas below
        /// the Viewbox's child needs the 48 size beyond the outer one, because only the outer
        /// Canvas's Width and Height feed layout.
        /// </summary>
        public const string ConnectorIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "                <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "                    <Canvas Name=\"svg2\" Width=\"48\" Height=\"48\">\r\n" +
            "                        <Canvas Name=\"layer1\">\r\n" +
            "                            <Canvas.RenderTransform>\r\n" +
            "                                <TranslateTransform X=\"0\" Y=\"-1004.3622\" />\r\n" +
            "                            </Canvas.RenderTransform>\r\n" +
            "                            <Path xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" Name=\"path2985\" StrokeThickness=\"4\" Stroke=\"#FF000000\" StrokeMiterLimit=\"4\" StrokeLineJoin=\"Miter\" StrokeStartLineCap=\"Flat\" StrokeEndLineCap=\"Flat\">\r\n" +
            "                                <Path.Data>\r\n" +
            "                                    <PathGeometry Figures=\"m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0\" FillRule=\"NonZero\" />\r\n" +
            "                                </Path.Data>\r\n" +
            "                            </Path>\r\n" +
            "                        </Canvas>\r\n" +
            "                    </Canvas>\r\n" +
            "                </Viewbox>"
                ;

        /// <summary>
        /// The linear gradient this represents needs to be used at the code level.
        /// </summary>
        public const string ShapeGradientBrush =
            "<LinearGradientBrush xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" EndPoint=\"0,1\" StartPoint=\"0,0\">\r\n" +
            "                   <LinearGradientBrush.GradientStops>\r\n" +
            "                     <GradientStop Color=\"#FFFAFBE9\" Offset=\"0\" />\r\n" +
            "                     <GradientStop Color=\"#FF6495ED\" Offset=\"1\" />\r\n" +
            "                  </LinearGradientBrush.GradientStops>\r\n" +
            "              </LinearGradientBrush>"
                ;

        /// <summary>
        /// The grey body path has StrokeThickness 0, so it shows only its fill. The four short
        /// strokes start at x 99.937 and each cubic has all its points on the line, so each draws a
        /// straight 19.441-long line to x ≈ 80.496. They sit at y 38.947, 58.389, 77.830 and
        /// 97.271, each 19.441 apart. The last path has no Fill, so only its 6-wide outline draws,
        /// and it is listed last so it overlays the body. Its stroke reaches 3 units past the
        /// geometry, which starts at y 8.972.
        /// </summary>
        public const string FluidDefaultIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "               <Canvas Width=\"128\" Height=\"128\">\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"rect2388\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Fill=\"#FFACACAC\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"0\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m21.886 68.078l82.053 0l0 39.736c-0.822 5.747 1.955 13.019 -14.511 12.148l-54.144 0c-8.499 0.305 -13.769 -4.303 -13.397 -12.623l0 -39.261z\" FillRule=\"evenodd\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"path3165\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"6\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m99.937 38.947c-19.441 0 -19.441 0 -19.441 0\" FillRule=\"evenodd\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"path3167\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"6\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m99.937 58.389c-19.441 0 -19.441 0 -19.441 0\" FillRule=\"evenodd\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"path3169\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"6\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m99.937 77.830c-19.441 0 -19.441 0 -19.441 0\" FillRule=\"evenodd\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"path3171\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"6\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m99.937 97.271c-19.441 0 -19.441 0 -19.441 0\" FillRule=\"evenodd\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "                  <Path\r\n" +
            "                     Name=\"path3639\"\r\n" +
            "                     xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"\r\n" +
            "                     Stroke=\"#FF000000\"\r\n" +
            "                     StrokeEndLineCap=\"Round\"\r\n" +
            "                     StrokeLineJoin=\"Round\"\r\n" +
            "                     StrokeMiterLimit=\"4\"\r\n" +
            "                     StrokeStartLineCap=\"Round\"\r\n" +
            "                     StrokeThickness=\"6\">\r\n" +
            "                     <Path.Data>\r\n" +
            "                        <PathGeometry Figures=\"m12.750 8.972l99.198 0.343c-4.965 5.632 -7.715 6.222 -7.715 13.802l0.343 80.649c0 12.639 -4.430 17.583 -14.896 18.271c-7.932 0 -45.702 -0.086 -54.650 -0.123c-11.244 0.139 -14.907 -5.062 -13.876 -18.148l0 -81.680c0 -5.173 -4.469 -8.513 -8.403 -13.114z\" FillRule=\"nonzero\"/>\r\n" +
            "                     </Path.Data>\r\n" +
            "                  </Path>\r\n" +
            "               </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// The diamond's vertices sit at 2.5 and 97.5, half of the stroke width of 5 in from each
        /// edge, so the outline fits the 100 box. The Matrix maps StartPoint to (46.25, 112.526)
        /// and EndPoint to (46.25, -20.053), so white at offset 0.53 lands at y ≈ 42.26. The
        /// TextBlock comes after the Path, so it is drawn over the diamond. Its 60×60 box starts at
        /// (33, 18), which keeps the 60-unit glyph inside the canvas.
        /// </summary>
        public const string PortDefaultIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n" +
            "\t            <Canvas Width=\"100\" Height=\"100\">\r\n" +
            "\t\t            <Path StrokeThickness=\"5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 50,2.5 L 97.5,50 L 50,97.5 L 2.5,50 Z\">\r\n" +
            "\t\t\t            <Path.Fill>\r\n" +
            "\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"100.000,-166.276\" EndPoint=\"100.000,-33.697\">\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n" +
            "\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n" +
            "\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-53.750,-53.750\" />\r\n" +
            "\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n" +
            "\t\t\t\t            </LinearGradientBrush>\r\n" +
            "\t\t\t            </Path.Fill>\r\n" +
            "\t\t            </Path>\r\n" +
            "\t\t            <TextBlock  Width=\"60\" Height=\"60\" Canvas.Left=\"33\" Canvas.Top=\"18\" FontFamily=\"Arial\" FontSize=\"60\" FontStyle=\"normal\" FontWeight=\"SemiBold\" Foreground=\"#FF000000\" TextWrapping=\"Wrap\">P</TextBlock>\r\n" +
            "\t            </Canvas>\r\n" +
            "            </Viewbox>"
                ;

        /// <summary>
        /// Omitting Stretch gives the Viewbox's default, Uniform. The grey background fills the
        /// whole 100 box, and the black bars cover x 0 to 10 and y 90 to 100. The dashed lines stay
        /// inside the rest, from y 0 to 90 and from x 10 to 100. StrokeDashArray values are
        /// multiples of the stroke thickness, so "2,2" at thickness 2 gives 4-unit dashes and
        /// 4-unit gaps. The last Path is a cubic Bezier from (20,10), with controls (50,10) and
        /// (80,10), ending at (90,80).
        /// </summary>
        public const string CurveTypeDefaultIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">\r\n" +
            "<Canvas Width=\"100.000\" Height=\"100.000\">\r\n" +
            "  <Path Fill=\"#ffb3b3b3\" Data=\"F1 M 100,100 L 0,100 0,0 100,0 Z\"/>\r\n" +
            "  <Path Fill=\"#ff000000\" Data=\" M 0,100 L 10,100 10,0 0,0 Z\"/>\r\n" +
            "  <Path Fill=\"#ff000000\" Data=\" M 0,100 L 100,100 100,90 0,90 Z\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 25,0 L25,90\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 50,0 L50,90\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 75,0 L75,90\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 10,25 L100,25\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 10,50 L100,50\"/>\r\n" +
            "  <Path StrokeThickness=\"2\" Stroke=\"#ff000000\" StrokeDashArray=\"2,2\" Data=\"M 10,75 L100,75\"/>\r\n" +
            "  <Path StrokeThickness=\"5\" Stroke=\"#ff000000\" Data=\"M 20,10 C 50,10 80,10 90,80\"/>\r\n" +
            "</Canvas>\r\n" +
            "</Viewbox>"
                ;

        /// <summary>
        /// Six-digit colours such as #000000 are read as fully opaque. The black path has no F
        /// prefix, so it fills even-odd: its outer stepped outline, running from (1,8) to (99,92),
        /// encloses three rectangles, and those areas stay unfilled. The grey path is drawn second
        /// and fills the same three openings: x 68 to 94 over y 13 to 87, x 37 to 63 from y 40, and
        /// x 6 to 32 over y 69 to 87. Its middle rectangle starts at y 40, one unit above the black
        /// hole's y 41, so the grey covers that strip.
        /// </summary>
        public const string CutSetTypeDefaultIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">\r\n" +
            "<Canvas Width=\"100\" Height=\"100\">\r\n" +
            "<Path Data=\"M68,13h26v74h-26V13ZM63,36V8h36v84H1v-28h31v-28h31ZM63,41h-26v46h26v-46ZM32,69v18H6v-18h26Z\" Fill=\"#000000\" />\r\n" +
            "<Path Data=\"M94,13h-26v74h26V13ZM37,40h26v47h-26v-47ZM6,69h26v18H6v-18Z\" Fill=\"#acacac\" />\r\n" +
            "</Canvas>\r\n" +
            "</Viewbox>"
                ;

        /// <summary>
        /// The Rectangle comes first, so both Paths are drawn over the light background. The frame
        /// path has two figures, squares from 1 to 99 and from 0 to 100. With even-odd filling,
        /// since Data has no F prefix, only the 1-unit ring between them gets #FF596A74, and the
        /// 3-wide black stroke then outlines both squares. The last Path is a filled and stroked
        /// curve drawn from relative segments after its first absolute point at (91.545, 5.348), so
        /// moving that point moves the whole curve.
        /// </summary>
        public const string AssayTypeDefaultIcon =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">\r\n" +
            "<Canvas Width=\"100\" Height=\"100\">\r\n" +
            "<Rectangle Width=\"100\" Height=\"100\" Fill=\"#e8e8e8\" />\r\n" +
            "<Path Data=\"M99,1v98H1V1h98M100,0H0v100h100V0h0Z\" Fill=\"#FF596A74\" StrokeThickness=\"3\" Stroke=\"#ff000000\" />\r\n" +
            "<Path Data=\"M91.545,5.348c1.27,0,2.268,1.089,2.177,2.359,0,2.449-.816,7.439-2.812,12.973-1.996,5.534-5.352,11.975-10.705,17.146-6.804,6.622-14.787,8.89-23.043,11.068-.544.181-1.089.272-1.633.454-7.802,1.996-15.876,4.082-24.313,9.435-7.076,4.354-12.156,11.34-15.604,17.962-3.447,6.713-4.899,12.791-4.899,15.241s-.998,2.268-2.268,2.268-2.268-.998-2.268-2.268c0-3.447,1.814-10.342,5.443-17.327,3.629-7.076,9.253-14.787,17.237-19.777,9.072-5.625,17.781-7.893,25.492-9.979.544-.181,1.089-.272,1.724-.454,8.255-2.177,15.15-4.264,21.047-9.979,4.717-4.627,7.711-10.251,9.616-15.422,1.814-5.171,2.449-9.616,2.54-11.612,0-1.27.998-2.177,2.268-2.087\" Fill=\"#000000\" StrokeThickness=\"2\" Stroke=\"#ff000000\" />\r\n" +
            "</Canvas>\r\n" +
            "</Viewbox>"
                ;

        #endregion Default icons for flowsheet elements

#pragma warning restore S103 // Restore the line length rule.
    }
}
