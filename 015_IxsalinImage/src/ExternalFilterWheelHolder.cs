/*
 * Presents a filter wheel whose handlers can be repointed to another wheel at run time. Each
 * member is a holder object created once in the constructor and never replaced. Set points every
 * holder at the matching handler of the given wheel. Set(null) and Clear call Clear on every
 * holder instead. Because the properties always return the same holder objects, a reference taken
 * once stays valid across calls to Set.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalFilterWheelHolder : IExternalFilterWheel
    {
        private SmartHandlerHolder<bool> isConnected;
        private SmartHandlerHolder<string> serialNumber;
        private SmartHandlerHolder<FilterWheelType> type;

        private SmartHandlerHolder<int> nmrPosition;
        private SmartHandlerHolder<int> position;
        private SmartSettableHandlerHolder<int> target;

        private SmartHandlerHolder<ExternalFilterWheelState> state;


        public ExternalFilterWheelHolder(IExternalFilterWheel fiterWheel = null)
        {
            isConnected = new SmartHandlerHolder<bool>(false);
            serialNumber = new SmartHandlerHolder<string>(string.Empty);
            type = new SmartHandlerHolder<FilterWheelType>(FilterWheelType.None);

            nmrPosition = new SmartHandlerHolder<int>(0);
            position = new SmartHandlerHolder<int>(0);
            // Unlike the other holders, target is built without an initial value.
            target = new SmartSettableHandlerHolder<int>();

            state = new SmartHandlerHolder<ExternalFilterWheelState>(ExternalFilterWheelState.Idle);

            // With no wheel given, Set is skipped entirely, so every holder keeps the initial
            // value set above rather than being cleared.
            if (fiterWheel != null)
                Set(fiterWheel);
        }

        /// <summary>
        /// Same as Set(null): every holder is cleared.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        public void Set(IExternalFilterWheel filterWheel)
        {
            // A null wheel clears all seven holders. A non-null wheel repoints each holder to its
            // counterpart on that wheel, and no holder is left tied to the previous wheel.
            if (filterWheel == null)
            {
                isConnected.Clear();
                serialNumber.Clear();
                type.Clear();

                nmrPosition.Clear();
                position.Clear();
                target.Clear();

                state.Clear();
            }
            else
            {
                isConnected.SetHandler(filterWheel.IsConnected);
                serialNumber.SetHandler(filterWheel.SerialNumber);
                type.SetHandler(filterWheel.Type);

                nmrPosition.SetHandler(filterWheel.NmrPosition);
                position.SetHandler(filterWheel.Position);
                target.SetHandler(filterWheel.Target);

                state.SetHandler(filterWheel.State);
            }
        }

        public ISmartHandler<bool> IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        public ISmartHandler<string> SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }

        public ISmartHandler<FilterWheelType> Type
        {
            get
            {
                return type;
            }
        }

        public ISmartHandler<int> NmrPosition
        {
            get
            {
                return nmrPosition;
            }
        }

        public ISmartHandler<int> Position
        {
            get
            {
                return position;
            }
        }

        public ISetableSmartHandler<int> Target
        {
            get
            {
                return target;
            }
        }

        public ISmartHandler<ExternalFilterWheelState> State
        {
            get
            {
                return state;
            }
        }
    }
}
