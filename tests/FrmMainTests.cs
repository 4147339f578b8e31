/*
 * Checks FrmMain end to end by finding its controls by name, putting synthetic two-area bitmaps
 * into the picture box, pressing buttons and reading back the image and the info label. xUnit
 * builds a fresh instance for each test, so each test gets its own form, shown in the constructor
 * and closed by Dispose. Clicks that open a modal dialog go through PressWithDialog.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HistGramEqualize;
using Xunit;

namespace ThresholdUseSIS.Tests
{
    public class FrmMainTests : IDisposable
    {
        readonly FrmMain Frm = new FrmMain();

        public FrmMainTests()
        {
            Frm.Show();
        }

        public void Dispose()
        {
            Frm.Close();
        }

        PictureBox Pic => (PictureBox)Frm.Controls["Pic"];

        string Info => Frm.Controls["LblInfo"].Text;

        void Press(string Name) => ((Button)Frm.Controls[Name]).PerformClick();

        // Mono's file dialog and message box are Forms: a Timer started before the click hands the open one to Answer.
        void PressWithDialog(string Name, Action<Form> Answer)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Any visible form besides the main one is taken as the dialog; if none is open
                // yet, the tick returns and tries again 100 ms later.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Frm && f.Visible);
                if (dialog == null)
                    return;
                // Stopping first keeps a later tick from answering the same dialog twice.
                timer.Stop();
                Answer(dialog);
            };
            timer.Start();
            Press(Name);
            // Press returns only after the modal dialog has closed, so the timer is no longer
            // needed.
            timer.Dispose();
        }

        /// <summary>
        /// Columns with x &lt; Width / 2 get Left and the rest get Right, so width 5 splits into 2
        /// and 3 columns.
        /// </summary>
        static Bitmap TwoAreas(int Width, int Height, Color Left, Color Right)
        {
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    bmp.SetPixel(x, y, x < Width / 2 ? Left : Right);
            return bmp;
        }

        [Fact]
        public void Start_ShowsLena2()
        {
            Assert.Equal("SIS阈值法", Frm.Text);
            Assert.Equal(new Size(512, 512), Pic.Image.Size);
        }

        [Fact]
        public void CmdLoad_ShowsPickedFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
            // The 37 by 23 size differs from the start image, so the size check shows that the
            // file was loaded.
            TwoAreas(37, 23, Color.Red, Color.Blue).Save(path, ImageFormat.Bmp);

            PressWithDialog("CmdLoad", dialog =>
            {
                // The focused control is used as the file-name box, and accepting closes the
                // dialog with that path.
                dialog.ActiveControl.Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            });
            File.Delete(path);

            Assert.Equal(new Size(37, 23), Pic.Image.Size);
        }

        [Fact]
        public void CmdConvertToGrayMode_MakesWeightedGray()
        {
            Pic.Image = TwoAreas(6, 3, Color.FromArgb(200, 100, 50), Color.White);

            Press("CmdConvertToGrayMode");

            Bitmap gray = (Bitmap)Pic.Image;
            Assert.Equal(PixelFormat.Format8bppIndexed, gray.PixelFormat);
            Assert.Equal(256, gray.Palette.Entries.Length);
            Assert.All(Enumerable.Range(0, 256), i => Assert.Equal(Color.FromArgb(i, i, i).ToArgb(), gray.Palette.Entries[i].ToArgb()));
            // These are the fixed-point 0.299/0.587/0.114 weights for red, green and blue: pixel
            // (1,1) lies in the left area, so 50*7472 + 100*38469 + 200*19595 = 8139500, which
            // shifted right by 16 gives 124.
            Assert.Equal((50 * 7472 + 100 * 38469 + 200 * 19595) >> 16, gray.GetPixel(1, 1).R);
        }

        [Fact]
        public void CMDSIS_BinarizesGrayPictureAtItsThreshold()
        {
            Pic.Image = TwoAreas(8, 4, Color.FromArgb(40, 40, 40), Color.FromArgb(200, 200, 200));
            Press("CmdConvertToGrayMode");

            Press("CMDSIS");

            // Each row: the two pixels beside the edge have the larger gradient 160, the others 0,
            // so the threshold is (40 * 160 + 200 * 160) / (160 + 160) = 120.
            Assert.StartsWith("阈值:120 处理用时: ", Info);
            Bitmap result = (Bitmap)Pic.Image;
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 8; x++)
                    Assert.Equal(x < 4 ? 0 : 255, result.GetPixel(x, y).R);
        }

        [Fact]
        public void CMDSIS_RefusesColourPicture()
        {
            Bitmap colour = TwoAreas(4, 4, Color.Red, Color.Green);
            Pic.Image = colour;
            string message = null;

            PressWithDialog("CMDSIS", dialog =>
            {
                // The message text is read by reflection from a non-public field of the message
                // box form.
                message = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                dialog.Close();
            });

            Assert.Equal("无法处理非灰度图像.", message);
            // After the refusal, the picture box holds the same Bitmap with its pixels unchanged,
            // and the info label stays empty.
            Assert.Same(colour, Pic.Image);
            Assert.Equal(Color.Red.ToArgb(), colour.GetPixel(0, 0).ToArgb());
            Assert.Equal("", Info);
        }

        [Fact]
        public void CMDSIS_FlatPictureTakesFirstPixel()
        {
            Pic.Image = TwoAreas(5, 3, Color.FromArgb(90, 90, 90), Color.FromArgb(90, 90, 90));
            Press("CmdConvertToGrayMode");

            Press("CMDSIS");

            // With every gradient 0, the threshold is the first pixel's grey, 90.
            Assert.StartsWith("阈值:90 ", Info);
            // A pixel equal to the threshold turns 0.
            Assert.Equal(0, ((Bitmap)Pic.Image).GetPixel(0, 0).R);
        }
    }
}
