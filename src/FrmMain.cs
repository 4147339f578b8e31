/*
 * Loads an image into the picture box, turns it into an 8-bit grayscale bitmap, and then makes it
 * black and white using a threshold chosen from simple image statistics. The SIS button rejects
 * anything IsGrayBitmap does not accept, so gray conversion has to come first.
 * GetSimpleStatisticsThreshold then computes the threshold, and Threshold rewrites that same
 * bitmap in place. Pixels are reached through LockBits and unsafe pointers. The statistics step
 * also copies the image into a padded native buffer taken from GlobalAlloc and released with
 * GlobalFree.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HistGramEqualize
{
    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            InitializeComponent();
        }
        const uint GMEM_FIXED = 0x0000;

        const uint GMEM_ZEROINIT = 0x0040;

        /// <summary>
        /// Combines fixed memory with zero-initialisation, so the returned handle can be used
        /// directly as a pointer to zeroed bytes.
        /// </summary>
        const uint GPTR = GMEM_FIXED | GMEM_ZEROINIT;

        /// <summary>
        /// Copies Length bytes from src to Dest; used to fill the padded buffer row by row and to
        /// duplicate its border rows.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = true)]
        static private extern unsafe void CopyMemory(
        byte* Dest,
        byte* src,
        int Length);


        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalAlloc(uint Flags, int Length);


        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalFree(IntPtr Handle);
        private void CmdLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog LoadFileDialog = new OpenFileDialog();
            LoadFileDialog.Filter = "Bitmap files (*.bmp)|*.bmp|Jpeg files (*.jpg)|*.jpg|Png files (*.png)|*.png|All valid files (*.bmp/*.jpg/*.png)|*.bmp;*.jpg;*.png";
            LoadFileDialog.FilterIndex = 4;
            LoadFileDialog.RestoreDirectory = true;

            if (LoadFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The old image is disposed only after the new one is assigned, so the picture box
                // never shows a disposed image.
                Image OldImage = Pic.Image;
                Pic.Image =Image.FromFile(LoadFileDialog.FileName);
                OldImage.Dispose();
            }
        }
        private void CmdConvertToGrayMode_Click(object sender, EventArgs e)
        {
        
           // An image that is already gray is left alone; otherwise a new 8-bit bitmap replaces it
           // and the old one is disposed.
           if(!IsGrayBitmap((Bitmap)Pic.Image))
           {
               Bitmap NewBitmap = ConvertToGrayModeBitmap((Bitmap)Pic.Image);
               Pic.Image.Dispose();
               Pic.Image = NewBitmap;
                
           }
        }
        private void CMDSIS_Click(object sender, EventArgs e)
        {
            if (!IsGrayBitmap((Bitmap)Pic.Image))
            {
                MessageBox.Show("无法处理非灰度图像.");
                return;
            }
            // The timing covers both threshold selection and binarisation.
            Stopwatch sw = new Stopwatch();
            sw.Start();
           byte  thr=GetSimpleStatisticsThreshold((Bitmap)Pic.Image);
            Threshold((Bitmap)Pic.Image, thr);
            sw.Stop();
            LblInfo.Text = "阈值:" + thr.ToString() + " 处理用时: " + sw.ElapsedMilliseconds.ToString() + "ms";
            // The pixels changed in place without a new Image being assigned, so a repaint has to
            // be requested.
            Pic.Invalidate();
  
        }
        /// <summary>
        /// Counts as gray only if it is 8bpp indexed with exactly 256 palette entries where entry i
        /// has R=G=B=i, so each byte index equals its gray level; the statistics and threshold code
        /// rely on this when reading raw bytes as intensities.
        /// </summary>
        private bool IsGrayBitmap(Bitmap Bmp) //判断图片是否为8索引格式，并且灰度
        {
            bool result;
            if (Bmp.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                result = true;
                if (Bmp.Palette.Entries.Length != 256)
                {
                    result = false;
                }
                else
                {
                    for (int i = 0; i < Bmp.Palette.Entries.Length; i++)
                    {
                        if (Bmp.Palette.Entries[i].R != i || Bmp.Palette.Entries[i].G != i || Bmp.Palette.Entries[i].B != i)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        private Bitmap ConvertToGrayModeBitmap(Bitmap Bmp)
        {
            int i, j, Width, Height,SrcStride, DestStride;
            unsafe
            {
                // Locking as Format24bppRgb gives three bytes per pixel whatever the source format
                // is.
                BitmapData SrcData = Bmp.LockBits(new Rectangle(0, 0, Bmp.Width, Bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

                Bitmap DestBmp = new Bitmap(Bmp.Width, Bmp.Height, PixelFormat.Format8bppIndexed); //新建图像
                ColorPalette pal = DestBmp.Palette; //获得灰度图像的调色板指针
                // Builds the identity gray palette that IsGrayBitmap checks for.
                for (i = 0; i < pal.Entries.Length; i++)
                {
                    pal.Entries[i] = Color.FromArgb(255, i, i, i);
                }
                DestBmp.Palette = pal; //把调色板赋值到灰度图像
                BitmapData DestData = DestBmp.LockBits(new Rectangle(0, 0, DestBmp.Width, DestBmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed); //锁定灰度图像

                Width = SrcData.Width;
                Height = SrcData.Height;
                SrcStride = SrcData.Stride;
                DestStride = DestData.Stride;

                byte* pSrcPixel, pDestPixel;

                // Each row is addressed through its own bitmap's Stride, because rows can be wider
                // than the pixel data.
                for (j = 0; j < Height; j++)
                {
                    pSrcPixel = (byte*)((long)SrcData.Scan0 + (long)j * SrcStride);
                    pDestPixel = (byte*)((long)DestData.Scan0 + (long)j * DestStride);
                    // The three weights 7472, 38469 and 19595 add up to 65536, so shifting right
                    // by 16 gives a weighted average in 0..255; a pixel with all bytes 200 gives
                    // 200*65536>>16 = 200.
                    for (i = 0; i < Width; i++)
                    {
                        *pDestPixel = (byte)((*pSrcPixel * 7472 + *(pSrcPixel + 1) * 38469 + *(pSrcPixel + 2) * 19595) >> 16);
                        pSrcPixel += 3;
                        pDestPixel++;
                    }
                }

                Bmp.UnlockBits(SrcData);
                DestBmp.UnlockBits(DestData);
                return DestBmp;
            }
        }

        /// <summary>
        /// For each pixel, takes the larger of the horizontal gradient |left-right| and the
        /// vertical gradient |up-down|, and returns the gradient-weighted mean sum(pixel*g)/sum(g);
        /// for example, value 100 with g 10 and value 200 with g 30 give (1000+6000)/40 = 175.
        /// </summary>
        private  byte GetSimpleStatisticsThreshold(Bitmap GrayBmp) //简单统计法自动选取阈值
        {
            int Width, Height, Stride;
            int i, j;
            int Denominator = 0;
            long Numerator = 0;
            unsafe
            {
                BitmapData bd = GrayBmp.LockBits(new Rectangle(0, 0, GrayBmp.Width, GrayBmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);                              //获取图像锁定情况 便于获得图片信息

                Width = GrayBmp.Width;                                    //获取灰度图像宽度
                Height = GrayBmp.Height;                                  //获取灰度图像长度
                Stride = bd.Stride;                                       //获取图像扫描宽度

                byte* Src = (byte*)bd.Scan0.ToPointer();
                // The buffer has a one-pixel border on every side, so reading neighbours of edge
                // pixels stays inside it; the border repeats the nearest edge pixel.
                byte* TwiceBuffer = (byte*)GlobalAlloc(GPTR, (Width + 2) * (Height + 2)).ToPointer() ; //设置交替缓冲区
                int BufferWidth = Width + 2; //交替缓冲区宽度

                // For each row, the left border gets the first pixel, the middle gets Width bytes,
                // and the right border gets the last pixel.
                for (i = 0; i < Height; i++)
                {
                    *(TwiceBuffer + (i + 1) * BufferWidth) = *(Src + i * Stride);        //左边界列赋值
                    CopyMemory(TwiceBuffer + BufferWidth * (i + 1) + 1, Src + i * Stride, Width);//中间行
                    *(TwiceBuffer + (i + 1) * BufferWidth + Width + 1) = *(Src + i * Stride + Width - 1);   //右边界列赋值
                }
                // The top and bottom border rows are copied from rows that are already padded, so
                // they have to come after the loop; this also fills the corners.
                CopyMemory(TwiceBuffer, TwiceBuffer + BufferWidth, BufferWidth);                         //CopyMemory函数参数为要复制的内存目标 要复制的内存源 复制的长度   //上下边界行赋值
                CopyMemory(TwiceBuffer + (Height + 1) * BufferWidth, TwiceBuffer + Height * BufferWidth, BufferWidth);


                byte* pixBuffer;
                int G1, G2;


                for (i = 0; i < Height; i++)
                {
                    pixBuffer = TwiceBuffer + (i + 1) * (BufferWidth) + 1; // 指针指向中间行的第一个 //获得中间行第一个像素的位置
                    for (j = 0; j < Width; j++)
                    {
                        int A, B, C, D;
                        A = *(pixBuffer - 1);   // 左边像素值
                        B = *(pixBuffer + 1);   // 右边像素值

                        C = *(pixBuffer - BufferWidth); // 上边像素值
                        D = *(pixBuffer + BufferWidth); // 下边像素值
                        G1 = A - B;
                        if (G1 < 0)
                            G1 = -G1;

                        G2 = C - D;
                        if (G2 < 0)
                            G2 = -G2;

                        // When the two gradients are equal the vertical one is used; if both are
                        // zero, nothing is added.
                        if (G1 > G2)
                        {
                            Denominator += G1;
                            Numerator += ((*pixBuffer) * G1);
                        }
                        else
                        {
                            Denominator += G2;
                            Numerator += ((*pixBuffer) * G2);
                        }

                        pixBuffer++;// 指向下一个有效像素
                    }
                }
                GlobalFree((IntPtr)TwiceBuffer);

                // The first pixel is read before unlocking, because Src is no longer valid after
                // UnlockBits.
                byte FirstPixel = *Src;
                GrayBmp.UnlockBits(bd);
                
                // Zero only when every gradient is zero, as in a uniform image; the first pixel's
                // value is returned in that case.
                if (Denominator == 0)
                    return FirstPixel;
                // A weighted mean lies between the smallest and largest pixel values, so it fits
                // in a byte.
                return (byte)(Numerator / Denominator);
            }


        }
        /// <summary>
        /// Pixels strictly above Threshold become 255 and all others become 0, which the identity
        /// palette shows as white and black; the loop covers Height*Stride bytes, so it includes
        /// the bytes at the end of each row.
        /// </summary>
        private  unsafe void Threshold(Bitmap GrayBmp, byte Threshold)
        {
            BitmapData bd=GrayBmp.LockBits(new Rectangle(0,0,GrayBmp.Width,GrayBmp.Height), ImageLockMode.ReadWrite,PixelFormat.Format8bppIndexed);
            byte* Src=(byte*)bd.Scan0.ToPointer();
            for (int i = 0; i < bd.Height * bd.Stride;i++)
            {
                Src[i] = Src[i] > Threshold ? (byte)255 : (byte)0;
            }
            GrayBmp.UnlockBits(bd);
        }

    }   
}
