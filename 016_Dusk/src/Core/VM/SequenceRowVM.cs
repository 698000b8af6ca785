/*
 * Holds what one sequence row needs in the view: the row itself, actions that delete it, move it
 * or switch it on and off within its sequence, and button images taken from the image manager.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Dusk.Model.Sequencing;

namespace Dusk.Core.VM
{
    public class SequenceRowVM : VMBaseCore
    {
        private SmartHandler<object> upArrowImage;
        private SmartHandler<object> downArrowImage;
        private SmartHandler<object> crossImage;

        public SequenceRowVM(DuskSequenceRow row, IDuskSequence sequence, IButtonImageManager imageManager)
        {
            Row = row;
            ButtonImageManager = imageManager;
            // LAI and RAI hold button types, unlike the arrow and cross properties below, which
            // hold images already fetched.
            LAI = ButtonType.LeftArrowUp;
            RAI = ButtonType.RightArrowUp;
            // Each action reads Row.ID when it runs, not when it is built. If Row is replaced
            // through its public setter, the actions work on the new row's ID.
            SeqDelete = new SmartAction(() => sequence.DeleteRow(Row.ID));
            MoveUp = new SmartAction(() => sequence.MoveUp(Row.ID));
            MoveDown = new SmartAction(() => sequence.MoveDown(Row.ID));
            SwitchRowOnOff = new SmartAction(() => sequence.SwitchRowOnOff(Row.ID));
            // Each image is fetched once here and wrapped in a handler; the private setters of the
            // image properties write into these handlers.
            upArrowImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.UpArrowUp));
            downArrowImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.DownArrowUp));
            crossImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.CrossUp));
            ImagePercent = 0;
        }

        public ISmartAction SeqDelete { get; private set; }

        public ISmartAction MoveUp { get; private set; }

        public ISmartAction MoveDown { get; private set; }

        public ISmartAction SwitchRowOnOff { get; private set; }

        public DuskSequenceRow Row { get; set; }

        public double ImagePercent { get; private set; }

        public object UpArrowImage { get { return upArrowImage.Value; } private set { upArrowImage.Value = value; } }

        public object DownArrowImage { get { return downArrowImage.Value; } private set { downArrowImage.Value = value; } }

        public object CrossImage { get { return crossImage.Value; } private set { crossImage.Value = value; } }

        public IButtonImageManager ButtonImageManager { get; private set; }

        public ButtonType LAI { get; private set; }

        public ButtonType RAI { get; private set; }
    }
}
