/*
 * Shows a two-button prompt with fixed text. SureButtonClick sets flag to true, the other two
 * handlers set it to false, and each handler then closes the window.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace RalvaRia.PelleMex.DSPLWindow
{
	public partial class DsCloseTipWindow1 : Window
	{
		public double _width;

		public double _height;

		/// <summary>
		/// This stays false unless SureButtonClick ran before the window closed.
		/// </summary>
		public bool flag;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DsCloseTipWindow1()
		{
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SureButtonClick(object sender, RoutedEventArgs e)
		{
			flag = true;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DenyButtonClick(object sender, RoutedEventArgs e)
		{
			flag = false;
			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClickSureBtn(object sender, RoutedEventArgs e)
		{
			flag = false;
			Close();
		}
	}
}
