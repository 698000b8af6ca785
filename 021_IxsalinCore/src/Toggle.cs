/*
 * Models a two-state switch built from an on action and an off action, each with a label. Toggle
 * is a holder that points at the action leading out of the current state, and Text shows that
 * action's label. The four-action constructor registers OnAction against Toggle so the state flips
 * with it, while the constructor taking showOn drives the state from that handler instead. SetIsOn
 * and SetText change the state or labels directly, and each state change calls FireUpdated.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public static class ISmartToggleExtender
	{
		public static void DoOn(this ISmartToggle toggle)
		{
			toggle.On.Perform();
		}

		public static void DoOff(this ISmartToggle toggle)
		{
			toggle.Off.Perform();
		}
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartToggle : BaseSimpleUpdatable, ISmartToggle
	{
		private ISmartAction onAction;
		private string onText;
		private ISmartAction offAction;
		private string offText;
		private SmartHandler<bool> isOn;
		private SmartActionHolder toggle;
		private SmartHandler<string> text;
		private ISmartHandler<bool> showOn;

		/// <summary>
		/// Both actions do nothing and both labels are the same, so the text never changes whatever
		/// the state.
		/// </summary>
		public SmartToggle(string alwaysOffText)
			: this(SmartAction.Empty, alwaysOffText, SmartAction.Empty, alwaysOffText)
		{
		}

		public SmartToggle(Action onAction, string onText, Action offAction, string offText)
			: this(new SmartAction(onAction), onText, new SmartAction(offAction), offText)
		{
		}

		public SmartToggle(Action onAction, string onText, Action offAction, string offText, ISmartHandler<bool> showOn)
			: this(new SmartAction(onAction), onText, new SmartAction(offAction), offText, showOn)
		{
		}

		public SmartToggle(ISmartAction onAction, string onText, ISmartAction offAction, string offText)
		{
			this.onAction = onAction;
			this.onText = onText;
			this.offAction = offAction;
			this.offText = offText;

			isOn = new SmartHandler<bool>(false);
			// Starts in the off state, so Toggle first points at the on action and Text shows the
			// on label.
			toggle = new SmartActionHolder(onAction);
			text = new SmartHandler<string>(onText);

			AddAction(toggle, OnAction);
		}

		public SmartToggle(ISmartAction onAction, string onText, ISmartAction offAction, string offText, ISmartHandler<bool> showOn)
		{
			this.onAction = onAction;
			this.onText = onText;
			this.offAction = offAction;
			this.offText = offText;

			isOn = new SmartHandler<bool>(false);
			toggle = new SmartActionHolder(onAction);
			text = new SmartHandler<string>(onText);
			this.showOn = showOn;

			// No OnAction is registered here, so the state follows showOn rather than flipping
			// when Toggle is performed.
			AddListen(showOn, OnShowOnChanged, false);
		}

		public void SetText(string onText, string offText)
		{
			this.onText = onText;
			this.offText = offText;

			// Keeps Text in line with the current state: off shows the on label, and on shows the
			// off label.
			if(isOn.Value)
				text.Value = offText;
			else
				text.Value = onText;
		}

		private void OnAction()
		{
			// Flips the state first, then repoints Toggle at the action that undoes the new state.
			isOn.Value = !isOn.Value;

			if(isOn.Value)
			{
				toggle.SetAction(offAction);
				text.Value = offText;
			}
			else
			{
				toggle.SetAction(onAction);
				text.Value = onText;
			}

			FireUpdated();
		}

		private void OnShowOnChanged()
		{
			// showOn true means the off state, so Toggle offers the on action and Text shows the
			// on label.
			isOn.Value = !showOn.Value;

			if(showOn.Value)
			{
				toggle.SetAction(onAction);
				text.Value = onText;
			}
			else
			{
				toggle.SetAction(offAction);
				text.Value = offText;
			}

			FireUpdated();
		}

		public void SetIsOn(bool isOn)
		{
			// Sets the state and labels without performing onAction or offAction.
			this.isOn.Value = isOn;

			if(isOn)
			{
				toggle.SetAction(offAction);
				text.Value = offText;
			}
			else
			{
				toggle.SetAction(onAction);
				text.Value = onText;
			}

			FireUpdated();
		}

		public ISmartHandler<bool> IsOn
		{
			get { return isOn; }
		}

		public ISmartAction On
		{
			get { return onAction; }
		}

		public ISmartAction Off
		{
			get { return offAction; }
		}

		public ISmartAction Toggle
		{
			get { return toggle; }
		}

		public ISmartHandler<string> Text
		{
			get { return text; }
		}
	}
}
