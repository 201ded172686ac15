/*
 * Wraps a ComboBox that shows each item's Name. A new Source rebuilds the flat item list and
 * reselects. A SelectedItem set from outside is shown again, and a pick in the combo is written to
 * SelectedItem. The _updating flag marks changes the control makes itself, so the combo and the
 * property don't keep setting each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Core;

namespace ZenreTix.MailLink.Controls.Mdo
{
    /// <summary>
    /// Picks one MdoItem from an IMdoListSource. Groups are opened into their items and separators
    /// are left out. A SelectedItem set from outside is matched to the list by Id, as callers hand
    /// in items converted from a Match; one not in the list is added so that it shows.
    /// </summary>
    public class MdoControl : UserControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source", typeof(IMdoListSource), typeof(MdoControl),
            new PropertyMetadata(null, (o, e) => ((MdoControl)o).Refresh()));

        /// <summary>
        /// Two-way by default, so a binding on SelectedItem writes the user's pick back to its
        /// source without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(MdoItem), typeof(MdoControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        private readonly ComboBox _comboBox;
        private List<MdoItem> _items = new List<MdoItem>();
        /// <summary>
        /// True while the control itself writes to the combo or to SelectedItem; the handlers skip
        /// their echo then.
        /// </summary>
        private bool _updating;

        public MdoControl()
        {
            _comboBox = new ComboBox { DisplayMemberPath = "Name" };
            _comboBox.SelectionChanged += (s, e) =>
            {
                if (_updating)
                {
                    return;
                }

                _updating = true;
                try
                {
                    SelectedItem = _comboBox.SelectedItem as MdoItem;
                }
                finally
                {
                    _updating = false;
                }
            };
            Content = _comboBox;
        }

        public IMdoListSource Source
        {
            get { return (IMdoListSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public MdoItem SelectedItem
        {
            get { return (MdoItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var control = (MdoControl)o;
            // A change from the combo is already shown, and rebuilding the items here would reset
            // the combo during its own selection change. The event still fires for both kinds of
            // change.
            if (!control._updating)
            {
                control.ShowSelection();
            }

            control.SelectedItemChanged?.Invoke(control, EventArgs.Empty);
        }

        /// <summary>
        /// Raised after every change of SelectedItem, by the user or from outside.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        private void Refresh()
        {
            _items = Source == null || Source.Items == null ? new List<MdoItem>() : Flatten(Source.Items).ToList();
            ShowSelection();
        }

        private void ShowSelection()
        {
            var selected = SelectedItem;
            // Matched by Id, not by reference: an item with Id 5 converted from a Match finds the
            // list's own Id 5 item, and the combo shows that instance.
            var shown = selected == null ? null : _items.FirstOrDefault(i => i.Id == selected.Id);
            if (selected != null && shown == null)
            {
                // It stays in _items until the next Refresh rebuilds the list.
                _items.Insert(0, selected);
                shown = selected;
            }

            _updating = true;
            try
            {
                // A new list each time, because assigning the same instance again would not change
                // the property and an inserted item would not show.
                _comboBox.ItemsSource = new List<MdoItem>(_items);
                _comboBox.SelectedItem = shown;
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// Depth first: Group G{a, Separator, b} followed by c gives a, b, c. A non-group item with
        /// children comes before its children.
        /// </summary>
        private static IEnumerable<MdoItem> Flatten(IEnumerable<MdoItem> items)
        {
            foreach (var item in items)
            {
                if (item == null || item.MdoType == MdoType.Separator)
                {
                    continue;
                }

                if (item.MdoType != MdoType.Group)
                {
                    yield return item;
                }

                if (item.ChildItems != null)
                {
                    foreach (var child in Flatten(item.ChildItems))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
