/*
 * The view-model bases of the WPF programs' settings panels and standard apps, the performance
 * figures panel, and the switch that lets tooltips open or not.
 */
using System.Windows;
using System.Windows.Controls;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    public class SettingsVMBaseWPF : SettingsVMBase
    {
        protected SettingsVMBaseWPF(object settings, bool autoGenerate = false)
            : base(settings, autoGenerate)
        {
        }
    }

    public class StandardAppWPFVM : StandardAppVM
    {
        protected StandardAppWPFVM(ITimingHelper timing, IStandardApp app)
            : base(timing, app)
        {
        }
    }

    /// <summary>
    /// The timed sections of the program, shown while the hidden ShowStats setting is on.
    /// </summary>
    public class PerformanceVM : VMBase
    {
        private readonly IHiddenSettings hiddenSettings;

        public PerformanceVM(IPerformance performance, IHiddenSettings hiddenSettings)
        {
            this.hiddenSettings = hiddenSettings;
            Performance = performance;
            Reset = CreateCommand(performance.Reset);
            AddFireChange(performance, () => Performance);
            AddFireChange(hiddenSettings.ShowStats, () => Show);
        }

        public IPerformance Performance { get; private set; }

        public System.Windows.Input.ICommand Reset { get; private set; }

        public bool Show
        {
            get { return hiddenSettings.ShowStats.Value; }
        }
    }

    public class ToolTipControlWPF : BaseListener, IToolTipControl
    {
        public ToolTipControlWPF()
        {
            ShowToolTip = new SmartHandler<bool>(true);
            EventManager.RegisterClassHandler(typeof(FrameworkElement), FrameworkElement.ToolTipOpeningEvent,
                new ToolTipEventHandler((sender, e) => e.Handled |= !ShowToolTip.Value));
        }

        public ISetableSmartHandler<bool> ShowToolTip { get; private set; }
    }
}
