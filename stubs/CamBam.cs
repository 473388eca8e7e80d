/*
 * Stand-in for the CamBam host program, which can't be had here. It holds only what the plug-in
 * calls: a plain window with a Plugins menu for CamBamUI, a drawing of layers of polylines, and a
 * TextTranslation that leaves English, the source language, as it is.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CamBam.CAD;

namespace CamBam
{
    public class CamBamConfig
    {
        public static CamBamConfig Defaults = new CamBamConfig();
        public string Language = "English";
    }
}

namespace CamBam.UI
{
    public interface ICADView
    {
        CADFile CADFile { get; set; }
    }

    public class CADView : ICADView
    {
        public CADFile CADFile { get; set; } = new CADFile();
    }

    public class CamBamMenus
    {
        public ToolStripMenuItem mnuPlugins = new ToolStripMenuItem("Plugins");
    }

    public class CamBamUI : Form
    {
        public static CamBamUI MainUI;
        public CamBamMenus Menus = new CamBamMenus();
        public ICADView ActiveView = new CADView();

        public CamBamUI()
        {
            MainUI = this;
            Text = "CamBam";
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(Menus.mnuPlugins);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        // Makes the named file the active drawing; the stand-in doesn't read its content.
        public void OpenFile(string path, bool newDrawing)
        {
            ActiveView.CADFile = new CADFile();
            Text = "CamBam - " + Path.GetFileName(path);
        }
    }
}

namespace CamBam.CAD
{
    public class CADFile
    {
        public bool Modified;
        public LayerCollection Layers = new LayerCollection();
    }

    public class LayerCollection : List<Layer> { }

    public class Layer
    {
        public string Name = "";
        public List<Entity> Entities = new List<Entity>();
    }

    public class Entity { }

    public class Polyline : Entity
    {
        public PolylineItemList Points = new PolylineItemList();
        public bool Closed;
    }

    public class PolylineItemList : List<PolylineItem> { }

    public class PolylineItem
    {
        public CamBam.Geom.Point3F Point;
    }
}

namespace CamBam.Geom
{
    public struct Point3F
    {
        public double X, Y, Z;

        public Point3F(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }
    }
}

namespace CamBam.Util
{
    public static class TextTranslation
    {
        public static string Translate(string text)
        {
            return text;
        }

        public static void Translate(Form form)
        {
        }

        public static void Translate(Control.ControlCollection controls, string language)
        {
        }
    }
}
