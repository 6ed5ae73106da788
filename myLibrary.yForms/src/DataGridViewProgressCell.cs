/*
 * Draws a grid cell as a progress bar. Paint clamps the value, fills the background, draws the
 * border, then draws a light-green bar scaled to the cell width and the percentage text on top.
 * ValueType is int while FormattedValueType is string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>
    /// Grid cell that draws an int Value 0..100 as a bar with "n%" at (str_x, str_y).
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewCell
    {
        /// <summary>
        /// Text offset in pixels from the cell's top-left corner, settable per cell by the owner.
        /// </summary>
        public int str_x = 0;
        public int str_y = 0;

        public DataGridViewProgressCell()
        {
            this.ValueType = typeof(int);
        }

        public override Type FormattedValueType
        {
            get { return typeof(String); }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Non-int values, such as null, draw as 0; e.g. 150 clamps to 100 and -5 to 0.
            int prg = (value is int) ? Math.Max(0, Math.Min((int)value, 100)) : 0;

            using (Brush back = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(back, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            // Integer math inside a 2-pixel inset; e.g. a 104-wide cell at 50% gives
            // (104-4)*50/100 = 50 pixels.
            Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, (cellBounds.Width - 4) * prg / 100, cellBounds.Height - 4);
            graphics.FillRectangle(Brushes.LightGreen, bar);
            using (Brush fore = new SolidBrush(cellStyle.ForeColor))
            {
                graphics.DrawString(prg + "%", cellStyle.Font, fore, cellBounds.X + str_x, cellBounds.Y + str_y);
            }
        }
    }
}
