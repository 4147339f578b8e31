/*
 * Runs FrmMain as the application's main window, with visual styles and TextRenderer-based text
 * drawing.
 */
using System;
using System.Windows.Forms;
using HistGramEqualize;

namespace ThresholdUseSIS
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
