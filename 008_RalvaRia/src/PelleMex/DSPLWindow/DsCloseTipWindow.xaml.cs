/*
 * Shows a two-button prompt whose message and button captions the constructor can override, and
 * whose public flag reports whether the confirming button closed it.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace RalvaRia.PelleMex.DSPLWindow
{
	public partial class DsCloseTipWindow : Window
	{
		public double _width;

		public double _height;

		/// <summary>
		/// This is true only after SureButtonClick; it is false after either other handler, or if
		/// the window closes with no handler run.
		/// </summary>
		public bool flag;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DsCloseTipWindow(string text = "", string surebtn = "", string cancelbtn = "")
		{
			InitializeComponent();
			// An empty string, the default for each argument, keeps the caption defined in the
			// markup; a null argument is not equal to "" and is assigned.
			if (text != "")
			{
				m_text.Text = text;
			}
			if (surebtn != "")
			{
				sure_btn_text.Text = surebtn;
			}
			if (cancelbtn != "")
			{
				deny_btn_text.Text = cancelbtn;
			}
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
