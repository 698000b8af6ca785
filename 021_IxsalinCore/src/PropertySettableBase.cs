namespace Ixsalin.Core
{
    /// <summary>
    /// A Simple Base class to implment that has built in FireUpdated/IsUpdated 
    /// and the SetFrom(T toSet) impelmenation using the PropertySetter.SetProperties
    /// method.
    /// </summary>
    /// <typeparam name="T">The Type that will be going set from</typeparam>
    public class PropertySettableBase<T> : BaseSimpleUpdatable, IPropertySettable
    {
        #region IPropertySettable
        /// <summary>
        /// Sets from.
        /// </summary>
        /// <param name="toSet">To set.</param>
        public void SetFrom(T toSet)
        {
            PropertySetter.SetProperties(this, toSet);
            FireUpdated();
        }

        void IPropertySettable.SetFrom(object toSet)
        {
            PropertySetter.SetProperties(this, toSet);
            FireUpdated();
        }
        #endregion
    }
}
