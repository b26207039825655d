/*
 * A WPF text box for decimal numbers: KeyDown lets through only digit keys and one period, and
 * TextChanged undoes any insertion that leaves text Double.TryParse rejects, which also covers
 * pasted text. The focus handlers clear a lone 0 while editing and put 0 back into a box left
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace solraLor.XB.Utilities.ExtensionUI
{
    public class TextBoxDoubleEx : TextBox
    {
        public TextBoxDoubleEx()
        {
            this.KeyDown += new KeyEventHandler(TextBoxEx_KeyDown);

            this.TextChanged += new TextChangedEventHandler(TextBoxEx_TextChanged);

            this.LostFocus += new RoutedEventHandler(TextBoxDoubleEx_LostFocus);
            this.GotFocus += new RoutedEventHandler(TextBoxDoubleEx_GotFocus);
        }

        private void TextBoxDoubleEx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            // Clearing a lone 0 lets the first typed digit replace it instead of joining it.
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

            // Only the first change is examined and the whole text must parse, so typing "a" after
            // "1.5" is removed and the caret put back at the insertion point; setting Text raises
            // TextChanged again with nothing added, so that pass does nothing.
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                if (txt != null)
                {
                    double num = 0;
                    if (!Double.TryParse(txt.Text, out num))
                    {
                        txt.Text = txt.Text.Remove(offset, change[0].AddedLength);
                        txt.Select(offset, 0);
                    }
                }
            }
        }

        private void TextBoxEx_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.Decimal)
            {
                if (txt != null && txt.Text.Contains(@".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                    return;
                }

                e.Handled = false;
                return;
            }

            // Shift with a top-row digit or period is refused, a second period from either key set
            // is refused, and every other key is marked handled.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
                {
                    if (txt != null && txt.Text.Contains(@".") && e.Key == Key.OemPeriod)
                    {
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                    return;
                }
            }

            e.Handled = true;
        }

    }
}
