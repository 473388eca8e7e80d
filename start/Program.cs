/*
 * The start: plays the host's part and no more. It makes the stand-in CamBam window with a drawing
 * of one layer holding two polylines, one of them closed, loads the plug-in and runs the window.
 */
using System;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;
using CamBam.UI;

static class Program
{
    [STAThread]
    static void Main()
    {
        CamBamUI ui = new CamBamUI();
        Layer layer = new Layer { Name = "Layer1" };
        layer.Entities.Add(MakePolyline(false, new Point3F(0, 0, 5), new Point3F(10, 0, 5), new Point3F(10, 0, 0)));
        layer.Entities.Add(MakePolyline(true, new Point3F(0, 5, 2), new Point3F(4, 5, 2), new Point3F(4, 9, 3)));
        ui.ActiveView.CADFile.Layers.Add(layer);
        DigitizePlugin.DigitizePlugin.InitPlugin(ui);
        Application.Run(ui);
    }

    static Polyline MakePolyline(bool closed, params Point3F[] points)
    {
        Polyline polyline = new Polyline { Closed = closed };
        foreach (Point3F p in points) polyline.Points.Add(new PolylineItem { Point = p });
        return polyline;
    }
}
