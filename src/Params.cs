/*
 * The plug-in's settings, shared by its forms for as long as the host runs.
 */
namespace DigitizePlugin
{
    public static class Params
    {
        public static string Version = "1.0";
        public static string InputFile = "";
        public static string OutputFile = "";
        public static string ppFileName = "";
        public static string selectedLayerName = "";

        public static double Xmin, Xmax, Ymin, Ymax, Zmin, Zmax;
        public static double Xoff, Yoff, Zoff;
        public static double Xscale = 1, Yscale = 1, Zscale = 1;
        public static double zBase = 0;
        public static double gridSize = 1;
        public static double XcropMin, XcropMax, YcropMin, YcropMax, ZcropMin, ZcropMax;

        public static bool LoadIntoCamBam, rescale, filterPlunge, filterZbase, mapAxes, cropEnabled;

        public static int formXpos = 100, formYpos = 100;
        // Input axis (1 to 6) that feeds the model's X, Y and Z.
        public static int xMap = 1, yMap = 2, zMap = 3;
        // Letter of each input axis, indexed by map value - 1.
        public static string revMap = "XYZABC";
    }
}
