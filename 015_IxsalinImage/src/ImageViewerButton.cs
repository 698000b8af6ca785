/*
 * Holds a viewer button's content, visibility and action as observable handlers. The action sits
 * inside a SmartActionHolder, so SetAction can replace it while Action keeps returning the same
 * object.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class ImageViewerButton : IImageViewerButton
    {
        private SmartActionHolder action;
        public ImageViewerButton(object content, bool isVisible, ISmartAction action)
        {
            this.Content = new SmartHandler<object>(content);
            this.IsVisible = new SmartHandler<bool>(isVisible);
            this.action = new SmartActionHolder(action);
        }

        public void SetAction(ISmartAction action)
        {
            this.action.SetAction(action);
        }

        public ISetableSmartHandler<object> Content { get; private set; }

        public ISetableSmartHandler<bool> IsVisible { get; private set; }

        public ISmartAction Action
        {
            get { return action; }
        }
    }
}
