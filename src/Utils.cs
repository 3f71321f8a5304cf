/*
 * Gathers static helpers used across the game. They load textures from the Textures folder, do 2D
 * direction and distance math, and draw random numbers from one shared Random. The random helpers
 * all build on RandomNr, whose upper bound is inclusive.
 */
using System;
using System.Drawing;
using System.IO;

namespace G19Uno 
{ 
    public class Utils 
    {
        /// <summary>
        /// The 320 by 240 screen area; other files center things on x 160, half this width.
        /// </summary>
        public static Rectangle LCDRect = new Rectangle(0, 0, 320, 240);
        public const string MEASURE_STR = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";
        public static readonly Point     InvalidPoint = new Point(int.MinValue, int.MinValue);
 
        /****************************************/
        /*           GENERAL FUNCTIONS          */
        /****************************************/
        
        public static Image TextureFromDisk(string subPath)
        {
            string path = string.Format("Textures/{0}", subPath);

            FileStream fileStream = new FileStream(path, FileMode.Open);
            // GDI+ may read an image lazily from its stream, so the image is copied whole before
            // the stream is closed.
            Image image;
            using (Image streamImage = Image.FromStream(fileStream))
                image = new Bitmap(streamImage);
            fileStream.Close();

            return image;
        }

        /// <summary>
        /// Returns a unit-length direction from start toward destination, or PointF.Empty when the
        /// two points coincide, so a zero-length vector is never normalized.
        /// </summary>
        public static PointF GetMoveDir(PointF start, PointF destination)
        {
            PointF sub = destination.SubStract(start);

            if (sub == PointF.Empty)
                return PointF.Empty;

            return sub.Normalize();
        }

        /// <summary>
        /// Differences are taken in double before squaring; (0,0) to (3,4) gives 5.
        /// </summary>
        public static float DistanceBetween(Point A, Point B)
        {
            double a = A.X - B.X;
            double b = A.Y - B.Y;
            
            return (float)Math.Sqrt(a * a + b * b);
        }

        public static float DistanceBetween(PointF A, PointF B)
        {
            double a = A.X - B.X;
            double b = A.Y - B.Y;
            
            return (float)Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// Shared by every random helper below.
        /// </summary>
        private static Random rand = new Random();

        /// <summary>
        /// Random.Next excludes its upper bound, so adding 1 makes max inclusive: RandomNr(2, 5)
        /// can return 2, 3, 4 or 5.
        /// </summary>
        public static int RandomNr(int min, int max)
        {
            return rand.Next(min, max + 1);
        }

        /// <summary>
        /// Works in hundredths: min 0.5 and max 1.5 become Next(50, 151), giving 0.50 to 1.50 in
        /// steps of 0.01. The bounds are truncated, so 0.255 counts as 0.25.
        /// </summary>
        public static float RandomFloat(float min, float max)
        {
            return rand.Next((int)(min * 100.0f), (int)(max * 100.0f) + 1) / 100.0f;
        }
        
        /// <summary>
        /// 25 = 25% chance to return true.
        /// </summary>
        /// <param name="chance"></param>
        /// <returns></returns>
        public static bool Chance(int chance)
        {
            // Draws from 1 to 100, so a chance of 0 never passes and a chance of 100 or more
            // always passes.
            return RandomNr(1, 100) <= chance;
        }

        public static bool RandomBool()
        {
            return RandomNr(0, 1) == 1;
        }
    }
}
