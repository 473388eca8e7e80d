/*
 * Adds a translated entry to the plugins menu. Clicking it opens DigitizeUIForm as a modal dialog
 * at the position held in Params.formXpos and Params.formYpos, but only when the active CAD file
 * has no unsaved changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CamBam;
using CamBam.Geom;
using CamBam.CAD;
using CamBam.UI;

namespace DigitizePlugin
{
	public class DigitizePlugin
	{
		public DigitizePlugin ()
		{
		}
		public static void InitPlugin (CamBamUI ui)
		{
			ToolStripMenuItem tsmi = new ToolStripMenuItem();
			tsmi.Text = CamBam.Util.TextTranslation.Translate("Digitize Input Processor");
			tsmi.Click += DigitizePlugin_Click;
			ui.Menus.mnuPlugins.DropDownItems.Add (tsmi);

		}
		public static void DigitizePlugin_Click( object source, EventArgs ev )
		{
			// A modified file ends the click with a message before any form is created.
			if( CamBamUI.MainUI.ActiveView.CADFile.Modified == true )
				{
					MessageBox.Show ( CamBam.Util.TextTranslation.Translate("CamBam model has not been saved.") );
					return;
				}
			DigitizeUIForm duif = new DigitizeUIForm();
			duif.DesktopLocation = new System.Drawing.Point( Params.formXpos, Params.formYpos );
			duif.ShowDialog();
			duif.Dispose();
		}

	}
}
