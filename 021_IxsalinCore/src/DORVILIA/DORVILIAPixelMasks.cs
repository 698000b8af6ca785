/*
 * Collects pixel masks in an array and reports the whole collection, together with a stored
 * handle, to a caller-supplied callback. The two-argument constructor hooks the array's own
 * Updated event to Update, so changes to the array trigger the callback.
 */
namespace Ixsalin.Core.DORVILIA
{
    #region Using Directives

    using System;

    #endregion

    public class DORVILIAPixelMasks : SimpleArray<IQSIPixelMask>
    {
        #region Fields

        private Func<uint, DORVILIAPixelMasks, bool> func;
        private uint handle;

        #endregion

        #region Constructors and Destructors

        public DORVILIAPixelMasks()
        {
            this.handle = 0;
        }

        public DORVILIAPixelMasks(uint handle, Func<uint, DORVILIAPixelMasks, bool> func)
        {
            this.handle = handle;
            // The parameterless constructor leaves this callback null, so Update needs the
            // two-argument constructor.
            this.func = func;

            this.Updated += this.Update;
        }

        #endregion

        #region Public Methods and Operators

        public void Update()
        {
            // The callback's boolean result is discarded.
            this.func(this.handle, this);
        }

        #endregion
    }
}
