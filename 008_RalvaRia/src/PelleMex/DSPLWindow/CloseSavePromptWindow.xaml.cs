/*
 * Asks the user to confirm before closing and records the answer. The constructor builds the
 * message by wrapping the caller's string between two resource strings. Each of the three click
 * handlers stores a CloseStates value in Statesbtn and then closes the window, so Statesbtn holds
 * the choice once the window has closed. The mouse handlers swap the image in app_cls10 for the
 * leave, hover and press states of the button whose Tag matches a resource string, and they log
 * any failure instead of throwing.
 */
using RalvaRia.ObteRix;
using RalvaRia.Enumeration;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalvaRia.PelleMex.DSPLWindow
{
	public partial class CloseSavePromptWindow : Window
	{
		public double _width;

		public double _height;

		/// <summary>
		/// This backing field keeps the enum's default (zero) value if the window closes without
		/// one of the click handlers running.
		/// </summary>
		private CloseStates statesbtn;

		public CloseStates Statesbtn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return statesbtn;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statesbtn = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CloseSavePromptWindow(string tipstr)
		{
			InitializeComponent();
			// The message is resource text, then tipstr, then more resource text; string.Concat
			// treats a null tipstr as empty.
			tb.Text = string.Concat(StringResources.Get(226066), tipstr, StringResources.Get(226080));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SureButtonClick(object sender, RoutedEventArgs e)
		{
			// The result is set before Close so that it is already in place when the window's
			// closing events run.
			Statesbtn = CloseStates.YES;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DenyButtonClick(object sender, RoutedEventArgs e)
		{
			Statesbtn = CloseStates.NO;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonMouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonMouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				// A sender that is not a Button, or a Button with no Tag, throws here and is
				// caught below, so only the tagged button changes its image.
				if ((sender as Button).Tag.Equals(StringResources.Get(18576)))
				{
					app_cls10.Source = new BitmapImage(new Uri(StringResources.Get(96280)));
				}
			}
			catch (Exception ex)
			{
				// All failures, including a bad image URI, are logged with a prefix specific to
				// this handler and are not rethrown.
				InfoLog.write(StringResources.Get(226378) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonMouseEnter(object sender, MouseEventArgs e)
		{
			try
			{
				if ((sender as Button).Tag.Equals(StringResources.Get(18576)))
				{
					app_cls10.Source = new BitmapImage(new Uri(StringResources.Get(96440)));
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(StringResources.Get(226446) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if ((sender as Button).Tag.Equals(StringResources.Get(18576)))
				{
					// This is the image for the pressed state, shown while the left button is held
					// on the tagged button.
					app_cls10.Source = new BitmapImage(new Uri(StringResources.Get(96596)));
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(StringResources.Get(226514) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close_Btn_Click(object sender, RoutedEventArgs e)
		{
			// Close_Btn gives a third outcome, CANCEL, which is distinct from both YES and NO.
			Statesbtn = CloseStates.CANCEL;
			Close();
		}
	}
}
