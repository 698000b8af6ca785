/*
 * Lets any element marked with the AllowDrag attached property move the application's main window
 * by dragging, and switch it between maximised and normal with a quick second press. Turning the
 * property on creates a ScreenDragInfo that listens for left-button presses on the element.
 * Turning it off, or unloading the element, detaches that listener and removes the entry, so the
 * static dictionary holds one info per enabled, loaded element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Ixsalin.Controls
{
	public class ScreenDragControl : DependencyObject
	{
		public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached
		(
			"AllowDrag",
			typeof( bool ),
			typeof( ScreenDragControl ),
			new FrameworkPropertyMetadata( false, OnAllowDragChanged )
		);

		private static Dictionary<FrameworkElement, ScreenDragInfo> elements = new Dictionary<FrameworkElement, ScreenDragInfo>();

		/// <summary>
		/// Takes a string and parses it without regard to case, and any text other than 'true' or
		/// 'false' leaves allow false.
		/// </summary>
		public static void SetAllowDrag( UIElement element, string value )
		{
			bool allow;
			bool.TryParse( value, out allow );
			element.SetValue( AllowDragProperty, allow );
		}

		public static Boolean GetAllowDrag( UIElement element )
		{
			return (Boolean)element.GetValue( AllowDragProperty );
		}

		private static void OnAllowDragChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
		{
			var target = obj as FrameworkElement;

			if( null == target )
			{
				return;
			}

			ScreenDragInfo info;

			if( (bool)args.NewValue )
			{
				// Setting true twice keeps the existing listener instead of subscribing a second
				// one.
				if( elements.TryGetValue( target, out info ) )
				{
					//already exist
					return;
				}
				elements.Add( target, new ScreenDragInfo( target ) );
				target.Loaded -= OnElementLoaded;
				target.Loaded += OnElementLoaded;
				target.Unloaded -= OnElementUnloaded;
				target.Unloaded += OnElementUnloaded;
			}
			else
			{
				target.Loaded -= OnElementLoaded;
				target.Unloaded -= OnElementUnloaded;
				if( !elements.TryGetValue( target, out info ) )
				{
					//does not exist
					return;
				}
				info.Shutdown();
				elements.Remove( target );
			}
		}

		private static void OnElementLoaded( object sender, RoutedEventArgs e )
		{
			var target = sender as FrameworkElement;
			if( null != target && GetAllowDrag( target ) && !elements.ContainsKey( target ) )
			{
				elements.Add( target, new ScreenDragInfo( target ) );
			}
		}

		private static void OnElementUnloaded( object sender, RoutedEventArgs e )
		{
			var target = sender as FrameworkElement;
			ScreenDragInfo info;
			if( null != target && elements.TryGetValue( target, out info ) )
			{
				info.Shutdown();
				elements.Remove( target );
			}
		}

		private class ScreenDragInfo
		{
			private FrameworkElement element;

			private DateTime lastClick;

			private Window mainWindow;

			public ScreenDragInfo( FrameworkElement element )
			{
				lastClick = DateTime.Now;
				// Read once, so the window moved is the main window at the moment dragging was
				// enabled.
				mainWindow = Application.Current.MainWindow;
				this.element = element;
				this.element.MouseLeftButtonDown += OnMouseLeftButtonDown;
			}

			public void Shutdown()
			{
				element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
			}

			private void OnMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
			{
				// A press within 300 ms of the last press that started a drag switches the window,
				// and maximising also makes it topmost. Only the drag branch refreshes lastClick,
				// so a quick third press switches it again.
				if( ( DateTime.Now - lastClick ) < TimeSpan.FromMilliseconds( 300.0 ) )
				{
					if( mainWindow.WindowState == WindowState.Maximized )
					{
						mainWindow.WindowState = WindowState.Normal;
						mainWindow.Topmost = false;
					}
					else
					{
						mainWindow.WindowState = WindowState.Maximized;
						mainWindow.Topmost = true;
						mainWindow.Activate();
					}
				}
				else
				{
					lastClick = DateTime.Now;
					mainWindow.DragMove();
				}
			}
		}
	}
}
