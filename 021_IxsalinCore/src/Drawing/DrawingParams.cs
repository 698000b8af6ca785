using System;

namespace Ixsalin.Core.Drawing
{
	/// <summary>
	/// Provide basic parameters related to a the drawing space
	/// </summary>
	public class DrawingParams : IDrawingParams
	{
        #region Constructor

        ///<summary>
		/// Create default <see cref="IDrawingParams"/>
		///</summary>
		public DrawingParams()
		{
            this.width = 100;
            this.height = 100;
		}
        
        #endregion

        #region Public Methods

        /// <summary>
        /// set size
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void Set(double width, double height)
        {
            this.width = width;
            this.height = height;
            this.FireUpdated();
            
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires every time the parameters change 
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Fires the updated event handler.
        /// </summary>
        private void FireUpdated()
        {
            Tools.FireHandler(this.Updated, this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// width in units
        /// </summary>
        public double Width { get { return this.width; } }

        /// <summary>
        /// height in units
        /// </summary>
        public double Height { get { return this.height; } }

        #endregion

        #region Fields

        private double width;
        private double height;

        #endregion
    }
}
