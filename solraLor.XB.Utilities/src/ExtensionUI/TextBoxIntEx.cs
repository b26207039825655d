/*
 * A WPF text box for whole numbers with the same focus behaviour as TextBoxDoubleEx: KeyDown
 * passes only top-row and keypad digit keys, and TextChanged undoes insertions that int.TryParse
 * rejects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using solraLor.XB.Utilities.Extension;


namespace solraLor.XB.Utilities.ExtensionUI
{
    public class TextBoxIntEx : TextBox
    {
        public TextBoxIntEx()
        {
            this.KeyDown += new KeyEventHandler(TextBoxEx_KeyDown);

            this.TextChanged += new TextChangedEventHandler(TextBoxEx_TextChanged);

            this.LostFocus += new RoutedEventHandler(TextBoxDoubleEx_LostFocus);
            this.GotFocus += new RoutedEventHandler(TextBoxDoubleEx_GotFocus);
        }

        private void TextBoxDoubleEx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // A lone 0 is cleared on focus and restored when focus leaves an empty box.
            if (txt.Text == "0")
            {
                txt.Text = string.Empty;
            }
        }

        private void TextBoxDoubleEx_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                txt.Text = "0";
            }
        }

        private void TextBoxEx_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                if (txt != null)
                {
                    int num = 0;
                    // int.TryParse also fails past Int32 range, so appending 8 to 214748364 is
                    // undone, as is any pasted letter.
                    if (!int.TryParse(txt.Text, out num))
                    {
                        txt.Text = txt.Text.Remove(offset, change[0].AddedLength);
                        txt.Select(offset, 0);
                    }
                }
            }
        }

        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the decimal box, Shift is not checked here, so Shift with a top-row digit
            // still passes.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9))//小键盘及上方数字键
            {
                e.Handled = false;
                return;
            }

            e.Handled = true;
        }

    }
}
