using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows
{
    /// <summary>
    /// A group's score tile of the group-score window: the group number, its score and the
    /// buttons that raise or lower it. Every change is reported through ChangeEventObject.
    /// </summary>
    public partial class GroupScoreUserControl
    {
        public event RoutedEventHandler ChangeEventObject;

        public GroupCountLabel groupCount = new GroupCountLabel();

        private readonly TextBlock m_scoreblock = new TextBlock { FontSize = 32, HorizontalAlignment = HorizontalAlignment.Center };

        private int m_score;

        public int Score
        {
            get { return m_score; }
            set
            {
                m_score = value;
                m_scoreblock.Text = value.ToString();
            }
        }

        public GroupScoreUserControl()
        {
            Button addbtn = new Button { Content = "+", Width = 40, Margin = new Thickness(4) };
            Button subbtn = new Button { Content = "-", Width = 40, Margin = new Thickness(4) };
            addbtn.Click += (s, e) => { Score++; ChangeEventObject?.Invoke(this, e); };
            subbtn.Click += (s, e) => { if (Score > 0) { Score--; } ChangeEventObject?.Invoke(this, e); };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            buttons.Children.Add(subbtn);
            buttons.Children.Add(addbtn);
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(groupCount);
            panel.Children.Add(m_scoreblock);
            panel.Children.Add(buttons);
            Content = panel;
            Score = 0;
        }
    }

    /// <summary>The number label of a group-score tile.</summary>
    public class GroupCountLabel : Label
    {
        private string m_count;

        public string Count
        {
            get { return m_count; }
            set
            {
                m_count = value;
                Content = value;
                HorizontalContentAlignment = HorizontalAlignment.Center;
            }
        }
    }
}
