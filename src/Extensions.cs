using System;
using System.Collections.Generic;
using System.Drawing;

namespace G19Uno
{
    public static class Extensions
    {
        /// <summary>
        /// Adds two vectors.
        /// </summary>
        /// <param name="A">Vector 1.</param>
        /// <param name="B">Vector 2.</param>
        /// <returns>A + B.</returns>
        public static PointF Add(this PointF A, PointF B)
        {
            return new PointF(A.X + B.X, A.Y + B.Y);
        }
        /// <summary>
        /// Subtracts two vectors.
        /// </summary>
        /// <param name="A">Vector 1.</param>
        /// <param name="B">Vector 2.</param>
        /// <returns>A - B.</returns>
        public static PointF SubStract(this PointF A, PointF B)
        {
            return new PointF(A.X - B.X, A.Y - B.Y);
        }
        /// <summary>
        /// Normalizes a vector.
        /// </summary>
        /// <param name="A">The vector to normalize.</param>
        /// <returns>len(A) = 1</returns>
        public static PointF Normalize(this PointF A)
        {
            // A zero-length vector divides by zero and yields NaN components.
            float len = (float)Math.Sqrt(A.X * A.X + A.Y * A.Y);
            return new PointF(A.X / len, A.Y / len);
        }
        /// <summary>
        /// Returns the top left point of a rectangle.
        /// </summary>
        /// <param name="rect">The rect to get the point from.</param>
        /// <returns>The top left point of the rectangle.</returns>
        public static Point ToPoint(this Rectangle rect)
        {
            return new Point(rect.X, rect.Y);
        }
        /// <summary>
        /// Returns the top left point of a rectangle.
        /// </summary>
        /// <param name="rect">The rect to get the point from.</param>
        /// <returns>The top left point of the rectangle.</returns>
        public static PointF ToPointF(this RectangleF rect)
        {
            return new PointF(rect.X, rect.Y);
        }

        #region List/Stack Extensions
        /// <summary>
        /// Pushes a new element to the stack.
        /// </summary>
        /// <typeparam name="T">The type of the stack element.</typeparam>
        /// <param name="list">The list instance.</param>
        /// <param name="Value">The value to push.</param>
        public static void Push<T>(this List<T> list, T Value)
        {
            list.Add(Value);
        }
        /// <summary>
        /// Pops the last element of the list/stack.
        /// </summary>
        /// <typeparam name="T">The type of the list/stack.</typeparam>
        /// <param name="list">The list instance.</param>
        /// <returns>The last element of the list/stack.</returns>
        public static T Pop<T>(this List<T> list)
        {
            // Throws on empty instead of returning a default value, matching Stack<T> behaviour.
            if (list.Count == 0)
                throw new ArgumentOutOfRangeException();
            T val = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return val;
        }
        /// <summary>
        /// Swaps two elements of a list.
        /// </summary>
        /// <typeparam name="T">The type of the elements to swap.</typeparam>
        /// <param name="list">The list instance.</param>
        /// <param name="indexA">Index of the first element to swap.</param>
        /// <param name="indexB">Index of the second element to swap.</param>
        public static void Swap<T>(this List<T> list, int indexA, int indexB)
        {
            // Equal indices leave the list unchanged; out-of-range indices throw from the list
            // indexer.
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }
        /// <summary>
        /// Returns the last element of the list/stack without removing it from the list.
        /// </summary>
        /// <typeparam name="T">The type of the list/stack.</typeparam>
        /// <param name="list">The list instance.</param>
        /// <returns>The last element of the list/stack.</returns>
        public static T Peek<T>(this List<T> list)
        {
            if (list.Count == 0)
                throw new ArgumentOutOfRangeException();
            return list[list.Count - 1];
        }
        #endregion List/Stack Extensions
    }
}
