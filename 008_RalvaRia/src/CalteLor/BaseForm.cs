/*
 * Gives the base form's close picture box hover and press feedback by recolouring whichever
 * PictureBox raised each mouse event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalvaRia.CalteLor
{
    public partial class BaseForm : Form
    {
        public BaseForm()
        {
            InitializeComponent();
        }

        private void pictureBox2_MouseEnter(object sender, EventArgs e)
        {
            (sender as PictureBox).BackColor = Color.FromArgb(204, 82, 82);
        }
        private void pictureBox2_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as PictureBox).BackColor = Color.FromArgb(179, 71, 71);
        }

        /// <summary>
        /// 49,168,250 matches the form's BackColor, so on leave the box blends back into the title
        /// area.
        /// </summary>
        private void pictureBox2_MouseLeave(object sender, EventArgs e)
        {
            (sender as PictureBox).BackColor = Color.FromArgb(49, 168, 250);
        }
    }
}
