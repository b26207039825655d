// Small working replacement for DevExpress's WPF property grid and editors, written for XB: not
// that library. PropertyGridControl shows SelectedObject's browsable properties, each under its
// Display name, grouped by its category, with an editor bound two-way (a text box, written when it
// loses focus and on Enter, a check box for bool, a combo box for enums); a property with an
// ExpandableObjectConverter shows its object's browsable properties as rows edited on that object.
// CellValueChanged is raised when an editor has written its value.
// ButtonEdit is a text box with ButtonInfo buttons raising Click.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/propertygrid", "DevExpress.Xpf.PropertyGrid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]

namespace DevExpress.Xpf.PropertyGrid
{
    public class PropertyGridControl : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGridControl),
            new PropertyMetadata(null, (d, e) => ((PropertyGridControl)d).Build()));

        private readonly List<Action> _refreshes = new List<Action>();

        /// <summary>Raised when an editor has written its value to SelectedObject.</summary>
        public event EventHandler CellValueChanged;

        public object SelectedObject
        {
            get => GetValue(SelectedObjectProperty);
            set => SetValue(SelectedObjectProperty, value);
        }

        /// <summary>The name of the property whose editor has the focus.</summary>
        public string SelectedPropertyPath { get; private set; }

        public void SetRowValueByRowPath(string path, object value)
        {
            var property = SelectedObject == null ? null : TypeDescriptor.GetProperties(SelectedObject)[path];
            property?.SetValue(SelectedObject, value);
            InvalidateData();
        }

        /// <summary>Shows SelectedObject's current values in the rows.</summary>
        public void InvalidateData() => _refreshes.ForEach(refresh => refresh());

        /// <summary>Builds the rows from SelectedObject's browsable properties.</summary>
        private void Build()
        {
            _refreshes.Clear();
            var panel = new StackPanel();
            if (SelectedObject != null)
            {
                var rows = TypeDescriptor.GetProperties(SelectedObject).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable);
                foreach (var group in rows.GroupBy(p => p.Category))
                {
                    panel.Children.Add(new TextBlock { Text = group.Key, FontWeight = FontWeights.Bold });
                    foreach (var property in group)
                        panel.Children.Add(Row(property, SelectedObject));
                }
            }
            Content = new ScrollViewer { Content = panel };
        }

        private FrameworkElement Row(PropertyDescriptor property, object source)
        {
            var display = property.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
            // an expandable object: its own browsable properties, one row each, edited on that object
            var value = property.Converter is ExpandableObjectConverter ? property.GetValue(source) : null;
            if (value != null)
            {
                var rows = new StackPanel { Margin = new Thickness(12, 0, 0, 0) };
                foreach (var inner in TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable))
                    rows.Children.Add(Row(inner, value));
                return new StackPanel { Children = { new TextBlock { Text = display?.GetName() ?? property.DisplayName }, rows } };
            }
            var row = new DockPanel();
            var label = new TextBlock { Text = display?.GetName() ?? property.DisplayName, Width = 140 };
            DockPanel.SetDock(label, Dock.Left);
            row.Children.Add(label);

            FrameworkElement editor;
            DependencyProperty target;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type == typeof(bool))
            {
                editor = new CheckBox();
                target = ToggleButtonIsChecked;
            }
            else if (type.IsEnum)
            {
                editor = new ComboBox { ItemsSource = Enum.GetValues(type) };
                target = System.Windows.Controls.Primitives.Selector.SelectedItemProperty;
            }
            else
            {
                editor = new TextBox();
                target = TextBox.TextProperty;
                // Enter writes the value before a default button acts on the key
                editor.PreviewKeyDown += (s, e) => { if (e.Key == Key.Enter) ((TextBox)s).GetBindingExpression(TextBox.TextProperty)?.UpdateSource(); };
            }
            editor.IsEnabled = !property.IsReadOnly;
            editor.SetBinding(target, new Binding(property.Name)
            {
                Source = source,
                Mode = property.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                UpdateSourceTrigger = editor is TextBox ? UpdateSourceTrigger.LostFocus : UpdateSourceTrigger.PropertyChanged,
                NotifyOnSourceUpdated = true
            });
            editor.SourceUpdated += (s, e) => CellValueChanged?.Invoke(this, EventArgs.Empty);
            // the editor being typed in keeps its text
            _refreshes.Add(() => { if (!editor.IsKeyboardFocusWithin) editor.GetBindingExpression(target)?.UpdateTarget(); });
            editor.GotFocus += (s, e) => SelectedPropertyPath = property.Name;
            row.Children.Add(editor);
            return row;
        }

        private static DependencyProperty ToggleButtonIsChecked => System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;
    }
}

namespace DevExpress.Xpf.Editors
{
    public class ButtonInfo : FrameworkContentElement
    {
        public event RoutedEventHandler Click;

        /// <summary>The ButtonEdit that holds this button.</summary>
        public ButtonEdit Owner { get; internal set; }

        public void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ButtonEdit : ContentControl
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            nameof(EditValue), typeof(object), typeof(ButtonEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly DockPanel _panel = new DockPanel();

        public ButtonEdit()
        {
            var buttons = new ObservableCollection<ButtonInfo>();
            buttons.CollectionChanged += (s, e) =>
            {
                foreach (ButtonInfo info in e.NewItems ?? new ButtonInfo[0])
                {
                    info.Owner = this;
                    var button = new Button { Content = "…" };
                    button.Click += (b, args) => info.RaiseClick();
                    DockPanel.SetDock(button, Dock.Right);
                    _panel.Children.Insert(0, button);
                }
            };
            Buttons = buttons;
            var text = new TextBox();
            text.SetBinding(TextBox.TextProperty, new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay });
            _panel.Children.Add(text);
            Content = _panel;
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public bool AllowDefaultButton { get; set; } = true;

        public IList<ButtonInfo> Buttons { get; }
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The nearest T among the element and its parents (a ButtonInfo's parent is its ButtonEdit).</summary>
        public static T FindLayoutOrVisualParentObject<T>(DependencyObject child, bool useLogicalTree, DependencyObject stopSearchNode) where T : DependencyObject
        {
            for (var node = child; node != null && node != stopSearchNode;)
            {
                if (node is T found) return found;
                node = node is Editors.ButtonInfo info ? info.Owner
                    : useLogicalTree && LogicalTreeHelper.GetParent(node) != null ? LogicalTreeHelper.GetParent(node)
                    : node is Visual ? VisualTreeHelper.GetParent(node) : null;
            }
            return null;
        }
    }
}
