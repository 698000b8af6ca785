/*
 * Lets another IImageViewerButton be plugged in behind fixed holder objects. Set rebinds content,
 * visibility and action to the given button, while Set(null) or Clear clears all three.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class ImageViewerButtonHolder : IImageViewerButton
    {
        private SmartSettableHandlerHolder<object> content;
        private SmartSettableHandlerHolder<bool> isVisible;
        private SmartActionHolder action;
        public ImageViewerButtonHolder()
        {
            // Starts with no content, invisible and with no action until Set is called.
            content = new SmartSettableHandlerHolder<object>(null);
            isVisible = new SmartSettableHandlerHolder<bool>(false);
            action = new SmartActionHolder(null);
        }

        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Callers can keep the objects from Content, IsVisible and Action across calls, since only
        /// what they are bound to changes.
        /// </summary>
        public void Set(IImageViewerButton button)
        {
            if(button == null)
            {
                this.content.Clear();
                this.isVisible.Clear();
                this.action.Clear();
            }
            else
            {
                this.content.SetHandler(button.Content);
                this.isVisible.SetHandler(button.IsVisible);
                this.action.SetAction(button.Action);
            }
        }

        public ISetableSmartHandler<object> Content
        {
            get { return content; }
        }

        public ISetableSmartHandler<bool> IsVisible
        {
            get { return isVisible; }
        }

        public ISmartAction Action
        {
            get { return action; }
        }
    }
}
