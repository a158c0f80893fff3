/*
 * A list view item that holds a click state, set to UNSELECT on construction, and a DSPicItem
 * content reference that only this assembly can assign.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalvaRia.CalteLor
{
	public class DSListViewItem : ListViewItem
	{
		private Enumeration.ItemClickStates c_states;

		public Enumeration.ItemClickStates C_states
		{
			get { return c_states; }
			set { c_states = value; }
		}

		private DSPicItem m_contentItem;

		public DSPicItem ContentItem
		{
			get { return m_contentItem; }
			internal set { m_contentItem = value; }
		}


		public DSListViewItem()
		{
			c_states = RalvaRia.Enumeration.ItemClickStates.UNSELECT;
		}
	}
}
