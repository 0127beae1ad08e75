using System.Drawing;
using System.Windows.Forms;

namespace BIMStandardsManager.Helpers
{
    public static class ControlHelper
    {
        /// <summary>
        /// Resize the width of the dropdown child box based on the content.
        /// </summary>
        /// <param name="sender">The source comboBox.</param>
        public static void AutoSizeDropDownWidth(this ComboBox sender)
        {
            if (sender == null) { return; }
            if (sender.Items.Count == 0)
            {
                sender.DropDownWidth = sender.Width;
                return;
            }

            var maxWidth = sender.DropDownWidth;
            var temp = 0;
            // The Graphics from CreateGraphics is never disposed here. Measuring uses the
            // control's own font, so widths match what the list draws.
            var graphics = sender.CreateGraphics();
            var font = sender.Font;
            //Check whether the item number is greater than the maximum number of display items, if it is need to reserve the width of the scroll bar.
            var vertScrollBarWidth = (sender.Items.Count > sender.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;

            foreach (var item in sender.Items)
            {
                // GetItemText applies DisplayMember and formatting, so the measured text is the
                // text actually shown.
                var tempString = sender.GetItemText(item);
                // Casting to int truncates the float width, which can leave a text up to one pixel
                // short.
                temp = (int)graphics.MeasureString(tempString, font).Width + vertScrollBarWidth;
                if (maxWidth < temp)
                {
                    maxWidth = temp;
                }
            }

            sender.DropDownWidth = maxWidth;
        }
    }
}
