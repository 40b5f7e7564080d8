/*
 * Puts an image watermark on a copy of a photo and saves the copy. DrawImage resolves the paths
 * and draws the photo onto a new bitmap. It shrinks the watermark if the watermark is larger than
 * the photo, and places it at one of the WaterMarkPosition spots, Margin pixels from the edges. It
 * then blends the watermark with the given alpha and saves in the photo's format. Any exception is
 * logged and gives an empty string instead of the output path. DrawImage does not read WaterImage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace photoMan
{
    /// <summary>
    /// 水印位置
    /// </summary>
    public enum WaterMarkPosition
    {
        /// <summary>左上</summary>
        LeftTop,
        /// <summary>左下</summary>
        LeftBottom,
        /// <summary>右上</summary>
        RightTop,
        /// <summary>右下</summary>
        RigthBottom,
        /// <summary>上中</summary>
        TopMiddle,
        /// <summary>下中</summary>
        BottomMiddle,
        /// <summary>居中</summary>
        Center
    }

    /// <summary>
    /// 水印图片设置
    /// </summary>
    public class WaterImage
    {
        /// <summary>
        /// 水印位置
        /// </summary>
        public WaterMarkPosition Position { get; set; }
    }

    /// <summary>
    /// 图片加水印
    /// </summary>
    public static class WaterMarks
    {
        /// <summary>
        /// 水印距图片边缘的距离
        /// </summary>
        private const int Margin = 10;

        /// <summary>
        /// 给图片加上图片水印
        /// </summary>
        /// <param name="sourceImagePath">原图路径</param>
        /// <param name="waterMarkImagePath">水印图片路径（相对程序目录，如 WaterMark/logo.png）</param>
        /// <param name="alpha">水印透明度 0-1</param>
        /// <param name="position">水印位置</param>
        /// <param name="outputPath">输出路径，为空时输出到 程序目录\WaterMarkPhoto\原图所在文件夹名\原图文件名</param>
        /// <returns>输出路径，失败返回空</returns>
        public static string DrawImage(string sourceImagePath, string waterMarkImagePath, float alpha, WaterMarkPosition position, string outputPath)
        {
            try
            {
                if (!Path.IsPathRooted(waterMarkImagePath))
                {
                    // A relative path such as WaterMark/logo.png resolves against the program
                    // directory, not the current directory.
                    waterMarkImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, waterMarkImagePath);
                }
                if (string.IsNullOrEmpty(outputPath))
                {
                    FileInfo sourceFile = new FileInfo(sourceImagePath);
                    // For example, source D:\photos\A01\1.jpg gives <program
                    // dir>\WaterMarkPhoto\A01\1.jpg.
                    outputPath = AppDomain.CurrentDomain.BaseDirectory + "WaterMarkPhoto\\" + sourceFile.Directory.Name + "\\" + sourceFile.Name;
                }
                // Creates the output folder if it is missing and leaves an existing one as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                // Image.FromFile keeps both files open until disposal. The new Bitmap(width,
                // height) is 32bpp ARGB, so photos with indexed pixel formats, which
                // Graphics.FromImage rejects, can still be drawn on.
                using (Image sourceImage = Image.FromFile(sourceImagePath))
                using (Image waterImage = Image.FromFile(waterMarkImagePath))
                using (Bitmap bitmap = new Bitmap(sourceImage.Width, sourceImage.Height))
                {
                    // Copying the DPI gives the saved file the source's resolution; the draw below
                    // passes explicit pixel sizes, so DPI does not scale it.
                    bitmap.SetResolution(sourceImage.HorizontalResolution, sourceImage.VerticalResolution);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.DrawImage(sourceImage, 0, 0, sourceImage.Width, sourceImage.Height);

                        //水印大于原图时按比例缩小
                        int width = waterImage.Width;
                        int height = waterImage.Height;
                        if (width > sourceImage.Width || height > sourceImage.Height)
                        {
                            // Only a watermark larger than the photo in some dimension is shrunk,
                            // and it keeps its aspect ratio. A photo of 800x600 and a watermark of
                            // 1000x300 give min(0.8, 2.0) = 0.8, so the watermark becomes 800x240.
                            double scale = Math.Min((double)sourceImage.Width / width, (double)sourceImage.Height / height);
                            width = (int)(width * scale);
                            height = (int)(height * scale);
                        }

                        int x = Margin;
                        int y = Margin;
                        switch (position)
                        {
                            case WaterMarkPosition.LeftTop:
                                x = Margin;
                                y = Margin;
                                break;
                            case WaterMarkPosition.LeftBottom:
                                x = Margin;
                                // With photo height 600 and watermark height 240, y = 600 - 240 -
                                // 10 = 350.
                                y = sourceImage.Height - height - Margin;
                                break;
                            case WaterMarkPosition.RightTop:
                                x = sourceImage.Width - width - Margin;
                                y = Margin;
                                break;
                            case WaterMarkPosition.RigthBottom:
                                x = sourceImage.Width - width - Margin;
                                y = sourceImage.Height - height - Margin;
                                break;
                            case WaterMarkPosition.TopMiddle:
                                x = (sourceImage.Width - width) / 2;
                                y = Margin;
                                break;
                            case WaterMarkPosition.BottomMiddle:
                                x = (sourceImage.Width - width) / 2;
                                y = sourceImage.Height - height - Margin;
                                break;
                            // Center and any value outside the enum are centred, for example (800
                            // - 200) / 2 = 300.
                            default:
                                x = (sourceImage.Width - width) / 2;
                                y = (sourceImage.Height - height) / 2;
                                break;
                        }
                        // A watermark as wide as the photo at RightTop gives x = 800 - 800 - 10 =
                        // -10, which is clamped to 0 so the watermark stays on the image.
                        x = Math.Max(0, x);
                        y = Math.Max(0, y);

                        //透明度
                        ColorMatrix colorMatrix = new ColorMatrix();
                        // A new ColorMatrix is the identity, so only the alpha channel is scaled:
                        // 0.5 halves every pixel's opacity and 1 leaves it unchanged.
                        colorMatrix.Matrix33 = alpha;
                        using (ImageAttributes imageAttributes = new ImageAttributes())
                        {
                            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                            // The destination rectangle has the scaled size while the source
                            // rectangle covers the whole watermark, so GDI+ does the shrinking
                            // here.
                            g.DrawImage(waterImage, new Rectangle(x, y, width, height), 0, 0, waterImage.Width, waterImage.Height, GraphicsUnit.Pixel, imageAttributes);
                        }
                    }
                    // RawFormat keeps the source's encoding, so a JPEG is saved as a JPEG under
                    // the same file name.
                    bitmap.Save(outputPath, sourceImage.RawFormat);
                }
                return outputPath;
            }
            catch (Exception ex)
            {
                DataHelper.LogHelper.WriteLog(typeof(WaterMarks), "图片加水印失败！" + sourceImagePath + " 原因：" + ex.ToString());
                return string.Empty;
            }
        }
    }
}
