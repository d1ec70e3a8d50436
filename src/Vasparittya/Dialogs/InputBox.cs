using System.Drawing;
using System.Windows.Forms;

namespace Vasparittya.Dialogs
{
    /// <summary>
    /// This class implements a simple input box.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// Shows a window with a text box where the user can type some text.
        /// </summary>
        /// <param name="owner">The owner of this dialog box.</param>
        /// <param name="text">The text above the text box, typically a question or a description.</param>
        /// <param name="title">The title of the dialog window.</param>
        /// <param name="result">The text that the user typed inside the box.</param>
        /// <param name="defaultText">A default text that appears inside the text box.</param>
        /// <returns>True when the user has clicked 'OK', otherwise False.</returns>
        public static bool ShowDialog(Form owner, string text, string title, out string result, string defaultText = "")
        {
            // The owner's TopMost is read before the dialog opens so it can be restored
            // afterwards.
            var topMost = owner.TopMost;

            // Create label
            var label = new Label
            {
                TabIndex = 0,
                Text = text,
                AutoSize = true,
                Location = new Point(12, 12),
                MaximumSize = new Size(326, 0)
            };

            // Determine height of the label
            int labelHeight;
            using (var graphics = label.CreateGraphics())
                labelHeight = (int)graphics.MeasureString(text, label.Font, 326).Height;

            // Create text box
            int top = label.Top + labelHeight + 12;
            // The text box sits 12 pixels below the measured label.
            var textBox = new TextBox
            {
                Text = defaultText,
                TabIndex = 1,
                Location = new Point(12, top),
                Size = new Size(326, 20)
            };

            // Leaves room for the 20-pixel text box plus spacing before the buttons.
            top += 44;

            // Create OK button
            var buttonOk = new Button
            {
                Text = @"OK",
                TabIndex = 2,
                Location = new Point(166, top),
                Size = new Size(80, 26),
                UseVisualStyleBackColor = true,
                DialogResult = DialogResult.OK
            };

            // Create Cancel/Close button
            var buttonClose = new Button
            {
                Text = @"Cancel",
                TabIndex = 3,
                Location = new Point(258, top),
                Size = new Size(80, 26),
                UseVisualStyleBackColor = true,
                DialogResult = DialogResult.Cancel
            };

            // Determine the size of the form
            top += 38;

            // Create form
            var form = new Form
            {
                TopMost = topMost,
                Text = title,
                AcceptButton = buttonOk,
                CancelButton = buttonClose,
                AutoScaleDimensions = new SizeF(6, 13),
                AutoScaleMode = AutoScaleMode.Font,
                ControlBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(350, top),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent
            };

            // Add controls to the form
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonClose });
            // Layout is done before showing, so the AutoSize label is sized when the form appears.
            form.PerformLayout();

            // The form is disposed only after its text box is read.
            var dialogResult = form.ShowDialog(owner);
            // Only ever re-sets TopMost to true, and only if it was true before, restoring it
            // after the modal dialog.
            if (topMost)
                owner.TopMost = true;

            if (dialogResult == DialogResult.OK)
            {
                // Surrounding whitespace is removed, so input of only spaces gives an empty string
                // that still counts as OK.
                result = textBox.Text.Trim();
                form.Dispose();
                return true;
            }
            // Cancel or closing always yields an empty result, never the default text.
            result = "";
            form.Dispose();
            return false;
        }
    }
}
