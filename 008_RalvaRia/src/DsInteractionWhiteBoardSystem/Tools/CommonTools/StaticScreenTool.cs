/*
 * Captures the primary screen into a bitmap, rotates a bitmap about its centre, and measures the
 * signed angle between two points seen from a centre point. The three static methods share no
 * state and can be called in any order.
 */
using RalvaRia.ObteRix;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DsInteractionWhiteBoardSystem.Tools.CommonTools
{
    public static class StaticScreenTool
    {

        /// <summary>
        /// Returns null after logging if the capture throws, so callers must check for null before
        /// using the image.
        /// </summary>
        public static Image StaticGetScreenImage()
        {
            try
            {
                Bitmap myImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                Graphics g = Graphics.FromImage(myImage);
                // The source point (0,0) is the primary screen's top-left corner, so only the
                // primary monitor's area is copied, at its full pixel size.
                g.CopyFromScreen(new Point(0, 0), new Point(0, 0), new Size(Screen.PrimaryScreen.Bounds.Size.Width, Screen.PrimaryScreen.Bounds.Size.Height));
                g.Dispose();
                return myImage;
            }
            catch (Exception ex)
            {
                InfoLog.write("现场图分享过程读取异常!异常信息："+ex.Message+"异常具体信息:"+ex.StackTrace, true);
            }
            return null;
            
        }

        /// <summary>
        /// Drawing.Bitmap 类型图片旋转
        /// </summary>
        /// <param name="image">Bitmap 图片</param>
        /// <param name="angle">角度</param>
        /// <returns></returns>
        public static Bitmap RotateImg(Bitmap image, double angle)
        {
            // The remainder keeps the sign of the input, so 450 becomes 90 and -450 becomes -90.
            angle = angle % 360;

            int w = image.Width;
            int h = image.Height;
            // The output has the same size as the input, so rotated corners falling outside are
            // clipped and uncovered areas stay transparent.
            Bitmap ret = new Bitmap(w, h);
            Graphics g = Graphics.FromImage(ret);

            Point pLeftTop = new Point(0, 0);
            Rectangle rect = new Rectangle(pLeftTop.X, pLeftTop.Y, w, h);
            Point c = new Point(pLeftTop.X + w / 2, pLeftTop.Y + h / 2);
            // Translating to the centre, rotating, then translating back makes the rotation pivot
            // on the centre; a 200x100 image turns about (100,50).
            g.TranslateTransform(c.X, c.Y);
            g.RotateTransform((float)angle);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TranslateTransform(-c.X, -c.Y);
            g.DrawImage(image, rect);
            g.ResetTransform();
            g.Dispose();

            return ret;
        }

        /// <summary>
        /// 计算夹角
        /// </summary>
        /// <param name="cen"></param>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static double GetAngle(Point cen, Point first, Point second)
        {
            // y is the cross product and x the dot product of the two offset vectors, so Atan2
            // yields a signed angle in (-180,180]; for cen (0,0), first (1,0) and second (0,1),
            // y=1 and x=0, giving 90, which is clockwise on screen because screen Y grows
            // downward.
            double y = (first.X - cen.X) * (second.Y - cen.Y) - (second.X - cen.X) * (first.Y - cen.Y);
            double x = (first.X - cen.X) * (second.X - cen.X) + (first.Y - cen.Y) * (second.Y - cen.Y);
            var returnedAngle = Math.Atan2(y, x) * 180 / Math.PI;
            return returnedAngle;
        }
    }


}
