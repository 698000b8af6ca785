/*
 * Chooses where guide commands go: nowhere, to the guide camera's own guider control, or to the
 * telescope, according to the saved Type setting. The choice is stored in a GuiderControlHolder.
 * GuideControl always returns that same holder, so callers keep one reference while each change of
 * Type points it at a new target.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class GuiderControlManager : BaseListener, IGuiderControlManager
	{
		private GuiderControlEmpty emptyGuider;
		private ICamera2 guideCamera;
		private ITelescope telescope;
		
		private GuiderControlHolder guideControl;
		
		public GuiderControlManager(string settingsDir, ICamera2 guideCamera, ITelescope telescope)
		{
			this.guideCamera = guideCamera;
			this.telescope = telescope;
			
			emptyGuider = new GuiderControlEmpty();
			guideControl = new GuiderControlHolder();
			// Starts on the empty guider, which matches the initial Type of None.
			guideControl.Set(emptyGuider);
			
			Type = new SmartHandler<GuiderControlSource>(GuiderControlSource.None);
			ChooseTelescope = telescope.ChooseTelescope;
			
			AddListen(Type, OnSourceChanged, false);
			
			AddSaveFile(this, Path.Combine(settingsDir, "GuiderManager.txt"), true);
		}
		
		private void OnSourceChanged()
		{
			DebugReporter.WriteMessage("GuiderControlManager - SourceChanged");
			switch (Type.Value)
			{
				case GuiderControlSource.None:
					guideControl.Set(emptyGuider);
					break;
				case GuiderControlSource.Camera:
					// The camera's guider control is read at the moment the source changes.
					guideControl.Set(guideCamera.GuiderControl);
					break;
				case GuiderControlSource.Telescope:
					DebugReporter.WriteMessage("GuiderControlManager - SourceChanged - TELESCOPE !!");
					guideControl.Set(telescope);
					break;
			}
		}
		
		public ISetableSmartHandler<GuiderControlSource> Type
		{
			get;
			private set;
		}

		public ISmartAction ChooseTelescope
		{
			get;
			private set;
		}

		public IGuiderControl GuideControl
		{
			get { return guideControl; }
		}
		
		public ISetableSmartHandler<ITelescope> SelectedTelescope
		{
			// No telescope list is offered here; both this property and Telescopes return empty
			// placeholders.
			get { return SmartHandler.EmptySetable<ITelescope>(); }
		}
		
		public IArray<ITelescope> Telescopes
		{
			get { return SimpleArray<ITelescope>.Empty; }
		}
	}
}
