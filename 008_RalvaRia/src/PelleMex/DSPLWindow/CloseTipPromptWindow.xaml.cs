/*
 * Lets the user choose how to close: ALL, CURRENT or CANCEL. Each of the four click handlers
 * stores a CloseType in C_type and then closes the window, so C_type holds the choice once the
 * window has closed. The cancel button and Close_Btn both map to CANCEL. The mouse handlers work
 * the same way as in the save prompt: they swap the image in app_cls10 only for the button whose
 * Tag matches a resource string, and they log any exception with a prefix specific to each
 * handler.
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
	public partial class CloseTipPromptWindow : Window
	{
		/// <summary>
		/// This backing field keeps the enum's default (zero) value if the window closes without
		/// any click handler running.
		/// </summary>
		private CloseType m_closeType;

		public double _width;

		public double _height;

		public CloseType C_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_closeType;
			}
			// The setter is internal, so code outside this assembly can read the choice but cannot
			// change it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				m_closeType = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CloseTipPromptWindow()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseALLButtonClick(object sender, RoutedEventArgs e)
		{
			// The result is assigned before Close so that it is already set when the closing
			// events fire.
			C_type = CloseType.ALL;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseCurButtonClick(object sender, RoutedEventArgs e)
		{
			C_type = CloseType.CURRENT;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			C_type = CloseType.CANCEL;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close_Btn_Click(object sender, RoutedEventArgs e)
		{
			C_type = CloseType.CANCEL;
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
				// A sender that is not a Button, or a null Tag, raises an exception here that the
				// catch below logs.
				if ((sender as Button).Tag.Equals(StringResources.Get(18576)))
				{
					app_cls10.Source = new BitmapImage(new Uri(StringResources.Get(96280)));
				}
			}
			catch (Exception ex)
			{
				InfoLog.write(StringResources.Get(226760) + ex.Message, true);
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
				InfoLog.write(StringResources.Get(226826) + ex.Message, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ButtonMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if ((sender as Button).Tag.Equals(StringResources.Get(18576)))
				{
					app_cls10.Source = new BitmapImage(new Uri(StringResources.Get(96596)));
				}
			}
			catch (Exception ex)
			{
				// Pressed-state failures are logged and swallowed, so the window stays open and
				// usable.
				InfoLog.write(StringResources.Get(226892) + ex.Message, true);
			}
		}
	}
}
