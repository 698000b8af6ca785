using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Follows one updatable source at a time: the action runs when a source is set and on each of
    /// its updates, and the old source is let go.
    /// </summary>
    public class UpdateHandler<T> where T : class, IUpdatable
    {
        private readonly Action onUpdate;
        private T source;

        public UpdateHandler(Action onUpdate)
        {
            this.onUpdate = onUpdate;
        }

        public T Source
        {
            get { return source; }
            set { Set(value); }
        }

        public void Set(T value)
        {
            if (source != null)
                source.Updated -= OnUpdated;
            source = value;
            if (source != null)
                source.Updated += OnUpdated;
            Tools.PerformAction(onUpdate);
        }

        private void OnUpdated(object sender, EventArgs e)
        {
            Tools.PerformAction(onUpdate);
        }
    }
}
