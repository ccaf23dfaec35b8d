using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace LordeVik.DataGridView
{
    /// <summary>A button column whose cells can be disabled (drawn greyed out).</summary>
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        public bool Enabled { get; set; } = true;

        public override object Clone()
        {
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (Enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            using (SolidBrush background = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(background, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            Rectangle button = Rectangle.Inflate(cellBounds, -2, -2);
            ButtonRenderer.DrawButton(graphics, button, PushButtonState.Disabled);
            TextRenderer.DrawText(graphics, formattedValue as string, cellStyle.Font, button, SystemColors.GrayText);
        }
    }
}
