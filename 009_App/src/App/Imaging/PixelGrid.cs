/*
 * Keeps a fixed registry of commonly used value types, and a two-dimensional grid of double cells
 * indexed by x then y.
 */
using System;
using System.Linq;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;

namespace App.Imaging
{
    public class ValueTypeRegistry
    {
        /// <summary>
        /// Static initializers run in textual order, so each public field below appends its type
        /// here; the list ends up in declaration order, from string to CalendarDate?.
        /// </summary>
        private static ExtendedList<Type> types = new ExtendedList<Type>();

        public static Type StringType = types.Append(typeof(string));

        public static Type BoolType = types.Append(typeof(bool));

        public static Type NullableBoolType = types.Append(typeof(bool?));

        public static Type IntType = types.Append(typeof(int));

        public static Type NullableIntType = types.Append(typeof(int?));

        public static Type DoubleType = types.Append(typeof(double));

        public static Type NullableDoubleType = types.Append(typeof(double?));

        public static Type DateTimeType = types.Append(typeof(DateTime));

        public static Type NullableDateTimeType = types.Append(typeof(DateTime?));

        public static Type EnumType = types.Append(typeof(CalendarDate));

        public static Type NullableEnumType = types.Append(typeof(CalendarDate?));

        /// <summary>
        /// Not appended to the list, unlike the fields above.
        /// </summary>
        public static Type TypeType = typeof(Type);
    }

    public partial class PixelGrid : IPixelGrid
    {
        private int width;

        private int height;

        private double[,] cells;

        public PixelGrid(int width, int height)
        {
            this.width = width;

            this.height = height;

            // Width is the first array dimension, so access is cells[x, y] with x below width and
            // y below height; any other index throws IndexOutOfRangeException.
            this.cells = new double[width, height];
        }

        /// <summary>
        /// Gives the indexer the name Cell for languages that reach it by name; reads go straight
        /// to the array, but writes go through SetCell.
        /// </summary>
        [IndexerName("Cell")]
        public double this[int x, int y]
        {
            get
            {
                return this.cells[x, y];
            }
            set
            {
                this.SetCell(x, y, value);
            }
        }

        public int Width4
        {
            get
            {
                return this.width;
            }
        }

        public int Height4
        {
            get
            {
                return this.height;
            }
        }
    }
}
