/*
 * Implements the autocomplete text box. Key-ups in the text box or the list either move the
 * highlighted row, commit a row, or start a lookup. A lookup waits 500 ms, runs the source query
 * on a pool thread and posts the results back to the UI thread as Items. Assigning Items is what
 * opens the popup, because the XAML style keeps it open only while Items is non-null and
 * non-empty; replacing Items with an empty list or null closes it. Every change of SelectedMatch
 * goes through OnSelectionUpdated, which copies the text into the box and raises SelectionUpdated.
 * Window-level hooks, attached when the popup first opens, close it on outside clicks and keys,
 * window moves and deactivation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Match = ZenreTix.MailLink.Core.Match;

namespace ZenreTix.MailLink.Controls.Autocomplete
{
    /// <summary>
    /// Interaction logic for AutocompleteBox.xaml
    /// </summary>
    public partial class AutocompleteBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for Items. Some code sets it directly to skip the Items setter's side
        /// effects, so the popup binding only updates when "Items" is raised.
        /// </summary>
        private ICollection<Match> _items = null;
        /// <summary>
        /// Index of the row chosen with the arrow keys, where -1 means none. Every assignment to
        /// Items resets it.
        /// </summary>
        private int _currentSelectedItem = -1;
        private IAutocompleteSource _source = null;
        /// <summary>
        /// Trimmed text of the most recent lookup. Key-ups that leave the trimmed text unchanged,
        /// such as arrows, Shift or trailing spaces, start no new lookup.
        /// </summary>
        private string _lastSearchText = null;
        /// <summary>
        /// Lookups in request order; only the last one may publish results. It is locked because
        /// the UI thread adds to it while pool threads read and clear it.
        /// </summary>
        private List<AsyncOperation> _currentLookups = new List<AsyncOperation>();
        /// <summary>
        /// Set once the window hooks are attached, so they are attached only once.
        /// </summary>
        private bool _isHooksInitialized = false;
        /// <summary>
        /// Used as a set, with key and value the same object, holding every visual under this
        /// control and under the list box; GenerateTreeList fills it.
        /// </summary>
        private Dictionary<DependencyObject, DependencyObject> _flatChildrenList;
        /// <summary>
        /// Debounce timer for the pending lookup, replaced on each new lookup. Holding it in a
        /// field also keeps it from being garbage-collected before it fires.
        /// </summary>
        private Timer _lastSearchTimer;
        private bool _showHistoryMatches = false;

        /// <summary>
        /// The selected match.
        /// </summary>
        public static readonly DependencyProperty SelectedMatchProperty = DependencyProperty.Register(
            "SelectedMatch",
            typeof(Match),
            typeof(AutocompleteBox),
            new UIPropertyMetadata(new Match()));

        /// <summary>
        /// The text showed when no text has been entered in the autocomplete box.
        /// </summary>
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register(
            "PlaceholderText",
            typeof(string),
            typeof(AutocompleteBox),
            new PropertyMetadata(string.Empty, OnPlaceholderTextUpdate));

        /// <summary>
        /// Entity name substituted into a "{0}" in PlaceholderText. It shares the update callback
        /// with PlaceholderText.
        /// </summary>
        public static readonly DependencyProperty PlaceholderEntityProperty = DependencyProperty.Register(
           "PlaceholderEntity",
           typeof(string),
           typeof(AutocompleteBox),
           new UIPropertyMetadata(string.Empty, OnPlaceholderTextUpdate));

        /// <summary>
        /// True if the placeholder should be showed
        /// </summary>
        public static readonly DependencyProperty ShowPlaceholderProperty = DependencyProperty.Register(
            "ShowPlaceholder",
            typeof(bool),
            typeof(AutocompleteBox),
            new PropertyMetadata(false));

        /// <summary>
        /// Record that narrows lookups. RestrictionCriteriaField picks which of its values is sent
        /// as the parent id, and changing it can clear the current selection.
        /// </summary>
        public static readonly DependencyProperty RestrictionCriteriaProperty = DependencyProperty.Register(
            "RestrictionCriteria",
            typeof(Match),
            typeof(AutocompleteBox),
            new PropertyMetadata(new Match{Id = ""}));

        /// <summary>
        /// "Id" or "ParentId" pick that value of RestrictionCriteria; any other value, including
        /// the empty default, picks Text.
        /// </summary>
        public static readonly DependencyProperty RestrictionCriteriaFieldProperty = DependencyProperty.Register(
            "RestrictionCriteriaField", 
            typeof (string),
            typeof (AutocompleteBox),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Caps how many rows the popup is sized to show, with any extra rows scrolling. It does
        /// not limit how many matches are listed.
        /// </summary>
        public static readonly DependencyProperty MaxItemsProperty = DependencyProperty.Register(
            "MaxItems",
            typeof(int),
            typeof(AutocompleteBox),
            new UIPropertyMetadata(10));

        #region Constructor

        /// <summary>
        /// Creates an automatically sub-select match box
        /// </summary>
        public AutocompleteBox()
        {
            this.InitializeComponent();
            // The XAML binds PlaceholderText, ShowPlaceholder and Items without a source, so the
            // control is its own data context.
            this.DataContext = this;
            _isHooksInitialized = false;
            _flatChildrenList = new Dictionary<DependencyObject, DependencyObject>();
            // Setting this through the property also clears the text and builds the first
            // visual-tree cache.
            this.ShowPlaceholder = true;
            // Starts empty rather than null. The field is set without notification, so the popup
            // stays closed.
            _items = new Collection<Match>();
            // The popup's height can only be measured after the list has generated its item
            // containers.
            listBox.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGeneratorOnStatusChanged);
        }

        /// <summary>
        /// Resizes the popup once new containers exist, but only while it is open.
        /// </summary>
        private void ItemContainerGeneratorOnStatusChanged(object sender, EventArgs eventArgs)
        {
            if (listBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                if (popupBox.IsOpen)
                {
                    CalculateHeight();
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the selected match.
        /// </summary>
        /// <value>The selected match.</value>
        public Match SelectedMatch
        {
            get { return (Match)GetValue(SelectedMatchProperty); }
            set { SetValue(SelectedMatchProperty, value); }
        }

        /// <summary>
        /// Allow the user to make a non-match
        /// </summary>
        public bool AllowNonMatch { get; set; }


        /// <summary>
        /// True if the placeholder should be showed
        /// </summary>
        /// <value>True if the placeholder should be showed</value>
        public bool ShowPlaceholder
        {
            get { return (bool)GetValue(ShowPlaceholderProperty); }
            set
            {
                this.SetValue(ShowPlaceholderProperty, value);
                if (value)
                {
                    // Showing the placeholder empties the text box. Clearing a box that is already
                    // empty raises no TextChanged, so the TextChanged handler setting this back to
                    // true does not loop.
                    completeBox.ClearValue(TextBox.TextProperty);
                }
                this.OnPropertyChanged("ShowPlaceholder");
                // Rebuilds the cached tree used by SourceIsUs, since the visible elements may have
                // changed.
                GenerateTreeList();
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of visible match items.
        /// </summary>
        /// <value>The maximum number of visible items.</value>
        public int MaxItems
        {
            get { return (int)GetValue(MaxItemsProperty); }
            set { SetValue(MaxItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the restriction criteria.
        /// </summary>
        /// <value>The restriction criteria.</value>
        public Match RestrictionCriteria
        {
            get { return (Match)GetValue(RestrictionCriteriaProperty); }
            set { SetValue(RestrictionCriteriaProperty, value); }
        }

        /// <summary>
        /// Gets or sets the restriction criteria field.
        /// </summary>
        /// <value>The restriction criteria field.</value>
        public string RestrictionCriteriaField
        {
            get { return (string)GetValue(RestrictionCriteriaFieldProperty); }
            set { SetValue(RestrictionCriteriaFieldProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placeholder text.
        /// </summary>
        /// <value>The text to show as placeholder.</value>
        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the autocomplete source.
        /// </summary>
        /// <value>The source.</value>
        public IAutocompleteSource Source
        {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Gets or sets the placeholder entity.
        /// </summary>
        /// <value>The placeholder entity.</value>
        public string PlaceholderEntity
        {
            get { return (string)GetValue(PlaceholderEntityProperty); }
            set { SetValue(PlaceholderEntityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the match items.
        /// </summary>
        /// <value>The items.</value>
        public ICollection<Match> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                this.OnPropertyChanged("Items");
                // A non-empty collection opens the popup through the XAML style and prepares the
                // window hooks. The style itself closes the popup for null or empty.
                if (_items != null && _items.Count > 0)
                    OnShowingPopup();
                // Old keyboard positions do not apply to a new list, so the next Down key starts
                // at index 0.
                _currentSelectedItem = -1;
                OnPropertyChanged("SelectedMatch");
            }
        }

        /// <summary>
        /// Runs when either PlaceholderText or PlaceholderEntity changes, and formats the entity
        /// into "{0}". Example: text "Search {0}" plus entity "company" gives "Search company", and
        /// whichever property is set second does the formatting. Writing the result back re-enters
        /// this callback, which then stops because the text no longer contains "{0}". After that, a
        /// new entity has no effect until the template is set again.
        /// </summary>
        private static void OnPlaceholderTextUpdate(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            if (!String.IsNullOrEmpty(args.NewValue as string))
            {
                var text = (string)o.GetValue(PlaceholderTextProperty);
                var entityName = (string)o.GetValue(PlaceholderEntityProperty);
                if (text.Contains("{0}") && !string.IsNullOrEmpty(entityName))
                {
                    text = string.Format(text, entityName);
                    o.SetValue(PlaceholderTextProperty, text);
                }
            }
        }

        /// <summary>
        /// Turning this on fills Items, which opens the popup. With a restriction value that is
        /// non-empty and not "-1", it lists all matches under that parent by searching with empty
        /// text; otherwise it lists the source's history. Turning it off closes the popup.
        /// </summary>
        public bool ShowHistoryMatches
        {
            get { return _showHistoryMatches; }
            set
            {
                _showHistoryMatches = value;
                if (!_showHistoryMatches)
                {
                    ClosePopup();
                }
                else if (Source != null)
                {
                    var parentId = this.GetRestrictionValue();
                    if ( !string.IsNullOrEmpty(parentId) && parentId != "-1")
                        this.Items = Source.GetMatches("", parentId);
                    else
                        this.Items = Source.GetHistoryMatches(string.Empty);
                }

                OnPropertyChanged("ShowHistoryMatches");
            }
        }
        #endregion

        #region Hiding/Showing of the popup
        /// <summary>
        /// Rebuilds the cache from scratch. The list box is walked separately because popup content
        /// lives in its own visual tree, not under this control's grid.
        /// </summary>
        private void GenerateTreeList()
        {
            _flatChildrenList.Clear();
            GenerateChild(this);
            GenerateChild(listBox);
        }

        /// <summary>
        /// Tells whether an event's original source belongs to this control or its popup list. The
        /// cached check is cheap but only knows visuals that existed at the last rebuild; the
        /// uncached walk also finds list containers generated since then.
        /// </summary>
        private bool SourceIsUs(object obj, bool useCache = true)
        {
            var dependencyObject = obj as DependencyObject;
            if (useCache)
            {
                return _flatChildrenList.ContainsKey(dependencyObject);
            }

            if (FindChild(listBox, dependencyObject))
                return true;
            return FindChild(this, dependencyObject);
        }

        /// <summary>
        /// Depth-first search of the visual tree under root. It walks the whole subtree again on
        /// every call.
        /// </summary>
        private bool FindChild(DependencyObject root, DependencyObject needle)
        {
            if (root == null) return false;

            var childCount = VisualTreeHelper.GetChildrenCount(root);

            DependencyObject child = null;

            for (int i = 0; i < childCount; i++)
            {
                child = VisualTreeHelper.GetChild(root, i);

                if (needle == child) return true;

                if (FindChild(child, needle)) return true;
            }
            return false;
        }

        /// <summary>
        /// Adds rootNode and, recursively, all its visual descendants to the cache. A node already
        /// present is not added twice.
        /// </summary>
        private void GenerateChild(DependencyObject rootNode)
        {
            if (rootNode == null)
                return;

            try
            {
                if (!_flatChildrenList.ContainsKey(rootNode))
                {
                    _flatChildrenList.Add(rootNode, rootNode);
                }
            }
            catch (Exception)
            {
            }
            int numChildren = VisualTreeHelper.GetChildrenCount(rootNode);
            for (int i = 0; i < numChildren; i++)
            {
                GenerateChild(VisualTreeHelper.GetChild(rootNode, i));
            }
        }

        public void ClosePopup()
        {
            // Turning history off calls ClosePopup again. The nested call finds the flag already
            // false and carries on.
            if (ShowHistoryMatches)
                ShowHistoryMatches = false;
            // Emptying Items is what closes the popup. The assignment happens only when something
            // is shown, so closing an already closed popup does not re-raise Items.
            if (Items != null && Items.Count > 0)
            {
                this.Items = new List<Match>();
            }


            // With nothing chosen and the box not focused, leftover typed text is discarded and
            // the placeholder comes back.
            if (SelectedMatch == null && !completeBox.IsFocused)
            {
                ShowPlaceholder = true;
                completeBox.ClearValue(TextBox.TextProperty);
            }
        }

        /// <summary>
        /// Picks the value sent to the source as parentId. Example: field "ParentId" with criteria
        /// ParentId "7" returns "7", while an empty or unknown field returns the criteria's Text. A
        /// null criteria gives an empty string.
        /// </summary>
        protected string GetRestrictionValue()
        {
            if (RestrictionCriteria == null)
                return "";
            if (RestrictionCriteriaField == "Id")
                return RestrictionCriteria.Id;
            if (RestrictionCriteriaField == "ParentId")
                return RestrictionCriteria.ParentId;
            return RestrictionCriteria.Text;
        }

        /// <summary>
        /// Resets the control to an empty state. Setting Items to null through the field closes the
        /// popup without OnShowingPopup. Setting SelectedMatch to null runs OnSelectionUpdated and
        /// raises SelectionUpdated.
        /// </summary>
        private void ClearAll()
        {
            if (_items != null)
            {
                _items = null;
                OnPropertyChanged("Items");
            }
            _currentSelectedItem = -1;
            SelectedMatch = null;
            completeBox.ClearValue(TextBox.TextProperty);
            ShowPlaceholder = true;
        }

#endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public delegate void AutocompleteBoxShowingPopupHandler(object sender);
        /// <summary>
        /// Raised each time a non-empty Items list is assigned, after the window hooks are in
        /// place.
        /// </summary>
        public event AutocompleteBoxShowingPopupHandler ShowingPopup;
        public delegate void SelectionUpdatedHandler(object sender);
        /// <summary>
        /// Raised after every change of SelectedMatch, including resets to null.
        /// </summary>
        public event SelectionUpdatedHandler SelectionUpdated;

        /// <summary>
        /// Commits the list's current selection. It copies the row's text into the box with the
        /// caret at the end, empties the list so the popup closes, then assigns SelectedMatch,
        /// which raises SelectionUpdated. With no row selected, SelectedMatch becomes null and the
        /// typed text stays.
        /// </summary>
        protected void UpdateSelectedItem()
        {
            var match = listBox.SelectedItem as Match;
            if (match != null)
            {
                completeBox.Text = match.Text;
            }
            if (completeBox.Text.Length > 0)
                this.completeBox.CaretIndex = completeBox.Text.Length;
            // Set through the field, so the Items setter's ShowingPopup event and index reset are
            // skipped; the notification below still closes the popup.
            _items = new List<Match>();
            CancelPendingLookup();
            ShowHistoryMatches = false;
            OnPropertyChanged("Items");

            this.SelectedMatch = match;
        }
        
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        protected void OnShowingPopup()
        {
            GenerateTreeList();
            RegisterHooks();
            var handler = ShowingPopup;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// Sizes the popup from the height of the first row. A container that is not laid out yet,
        /// with a height of 1 or less, is measured later from its Loaded event.
        /// </summary>
        protected void CalculateHeight()
        {
            var listItem = listBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
            if (listItem == null)
                return;
            if (listItem.ActualHeight <= 1)
            {
                listItem.Loaded += FirstItemOnLoaded;
                return;
            }

            FirstItemOnLoaded(listItem, null);
        }

        /// <summary>
        /// Height is the number of rows times the row height, plus 10. Example: 20-pixel rows with
        /// MaxItems 10 give 90 for 4 items and 210 for 25 items, with the rest scrolling. The
        /// handler detaches itself, so it runs once per container.
        /// </summary>
        private void FirstItemOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var item = sender as ListBoxItem;
            if (item != null)
            {
                var divider = Math.Min(this.MaxItems, this.Items.Count);
                popupBox.Height = divider*item.ActualHeight + 10;
                item.Loaded -= FirstItemOnLoaded;
            }
        }

        /// <summary>
        /// Runs for every SelectedMatch change. A non-null match overwrites the box text with its
        /// Text, so a selection set from code also shows up in the box.
        /// </summary>
        protected void OnSelectionUpdated()
        {
            if (SelectedMatch != null)
            {
                completeBox.Text = SelectedMatch.Text;
            }
            OnPropertyChanged("SelectedMatch");
            var handler = SelectionUpdated;
            if (handler != null)
                handler(this);
        }

        /// <summary>
        /// When the restriction changes, the current selection is kept only if it still fits the
        /// new parent; otherwise everything is cleared. Example with field "ParentId": a
        /// restriction whose ParentId equals the selected match's Id keeps the selection. With any
        /// other field value, a non-null restriction never clears it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == RestrictionCriteriaProperty)
            {
                if (RestrictionCriteria != null)
                {
                    if (RestrictionCriteriaField == "ParentId")
                    {
                        if (SelectedMatch == null || RestrictionCriteria.ParentId != SelectedMatch.Id)
                        {
                            ClearAll();
                        }
                    }
                    if (RestrictionCriteriaField == "Id")
                    {
                        if (SelectedMatch == null || RestrictionCriteria.Id != SelectedMatch.ParentId)
                        {
                            ClearAll();
                        }
                    }
                }
                else
                    ClearAll();
            }
            else if (e.Property == SelectedMatchProperty)
            {
                Trace.WriteLine(string.Format("Selected match changed to: {0}", SelectedMatch != null ? SelectedMatch.Text : "not set"));
                OnSelectionUpdated();
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Selects the whole text on focus, so typing replaces the previous entry.
        /// </summary>
        private void CompleteBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var box = sender as TextBox;
            Trace.WriteLine(string.Format("got focus {0} {1} ", box.Text, ShowPlaceholder));

            SelectAll();
        }

        private void SelectAll()
        {
            if (!string.IsNullOrEmpty(completeBox.Text))
            {
                completeBox.SelectAll();
            }
        }

        /// <summary>
        /// Attached once, when the popup first opens, to the window that hosts this control.
        /// </summary>
        private void RegisterHooks()
        {
            if (_isHooksInitialized)
                return;
            var window = Window.GetWindow(this);
            window.PreviewKeyDown += window_PreviewKeyDown;
            window.LocationChanged += window_LocationChanged;
            window.PreviewMouseDown += window_MouseDown;
            window.Deactivated += window_Deactivated;

            _isHooksInitialized = true;
        }

        private void window_Deactivated(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Clicks use the uncached tree walk, so list rows created after the cache was built still
        /// count as inside.
        /// </summary>
        private void window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!SourceIsUs(e.OriginalSource, false))
            {
                ClosePopup();
            }
        }

        /// <summary>
        /// The popup does not follow the window, so moving the window closes it.
        /// </summary>
        private void window_LocationChanged(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Any key pressed in another element closes the popup; keys in the box or the list do not.
        /// </summary>
        private void window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!SourceIsUs(e.OriginalSource))
            {
                ClosePopup();
            }
        }


        /// <summary>
        /// An empty box, or one holding the placeholder text itself, returns to placeholder mode.
        /// Otherwise SelectedMatch is announced again so bindings pick up the current selection.
        /// </summary>
        private void CompleteBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // If SelectedMatch has been reset but for the gui hasn't updated the path then the ShowPlaceholder will be false.

            Trace.WriteLine("lost focus");

            if (!ShowPlaceholder)
            {
                if (completeBox.Text == PlaceholderText || completeBox.Text.Length == 0)
                {
                    ShowPlaceholder = true;
                    return;
                }
            }
            OnPropertyChanged("SelectedMatch");
        }


        /// <summary>
        /// Wired to MouseLeftButtonUp on the list, so a single click on a row commits it.
        /// </summary>
        private void Match_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UpdateSelectedItem();
        }

        /// <summary>
        /// Handles key-ups from both the text box and the list. While the popup is open, arrow keys
        /// move the highlighted row, Return commits it and Tab is swallowed, and none of these
        /// start a lookup. Afterwards the selection is dropped if the text no longer matches it,
        /// and a debounced lookup starts when the trimmed text has changed.
        /// </summary>
        private void CompleteBox_KeyUp(object sender, KeyEventArgs e)
        {
            bool shouldPerformLookup = this._lastSearchText != completeBox.Text.Trim();

            if (popupBox.IsOpen)
            {
                if (e.Key == Key.Down)
                {
                    shouldPerformLookup = false;
                    if (_items != null)
                    {
                        // Down wraps around: with 3 items, -1 goes to 0, and 2 goes back to 0.
                        _currentSelectedItem++;
                        if (_currentSelectedItem >= _items.Count)
                        {
                            _currentSelectedItem = 0;
                        }
                        listBox.SelectedIndex = _currentSelectedItem;
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                }
                else if (e.Key == Key.Up)
                {
                    shouldPerformLookup = false;
                    if (_items != null)
                    {
                        // Up wraps the other way: from 0, or from -1 when nothing is highlighted,
                        // it goes to the last item.
                        _currentSelectedItem--;
                        if (_currentSelectedItem < 0)
                        {
                            _currentSelectedItem = _items.Count - 1;
                        }
                        listBox.SelectedIndex = _currentSelectedItem;
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                }
                else if (e.Key == Key.Tab)
                {
                    e.Handled = true;
                    shouldPerformLookup = false;
                }
                else if (e.Key == Key.Return)
                {

                    UpdateSelectedItem();
                    shouldPerformLookup = false;
                    e.Handled = true;
                }
                
            }

            // Editing the text of a chosen match means it is no longer selected.
            if (SelectedMatch != null && SelectedMatch.Text != completeBox.Text)
            {
                this.SelectedMatch = null;
            }

            // An empty box closes the popup and forgets the last search, so retyping the same text
            // searches again.
            if (completeBox.Text.Length == 0)
            {
                CancelPendingLookup();
                this.Items = new List<Match>();
                _lastSearchText = string.Empty;
            }

            // At least two non-space characters are needed: "a" starts no lookup, but "ab" does.
            if (shouldPerformLookup && completeBox.Text.Trim().Length > 1 && Source != null)
            {
                _lastSearchText = completeBox.Text.Trim();
                UpdateMatches(_lastSearchText, GetRestrictionValue());
            }
            if (this.AllowNonMatch)
            {

                // Free text is kept as a match with Id "0", rebuilt on each key-up while no real
                // match is chosen. Its Text equals the box text, so the text copy in
                // OnSelectionUpdated changes nothing.
                if (this.SelectedMatch == null
                    || this.SelectedMatch.Id == "0")
                {
                    this.SelectedMatch = ViewModels.CompanyAndPersonMatch.FromCompanyOnlyAutocompleter(new Match { Id = "0", Text = completeBox.Text });
                }
            }
        }

        /// <summary>
        /// Debounces lookups. Each call disposes the previous timer, so a lookup only fires after
        /// 500 ms with no further call. The timer then runs UpdateMatchesAsync on a pool thread
        /// through the delegate's BeginInvoke.
        /// </summary>
        private void UpdateMatches(string searchText, string restrictionId)
        {
            // Created on the UI thread, so it captures the UI synchronization context that results
            // are later posted to.
            var asyncOp = AsyncOperationManager.CreateOperation(Guid.NewGuid());
            
            if (_lastSearchTimer != null)
            {
                _lastSearchTimer.Dispose();
                _lastSearchTimer = null;
            }
            // The UI culture is carried along, so the source runs under the user's language on the
            // pool thread.
            var state = new SearchState
            {
                SearchText = searchText, 
                RestrictionId = restrictionId, 
                CurrentCulture = Thread.CurrentThread.CurrentUICulture, 
                AsyncOperation = asyncOp
            };
            // Registered at request time, so a later keystroke makes this lookup stale even if its
            // timer was already disposed.
            lock (_currentLookups)
            {
                _currentLookups.Add(asyncOp);
            }
            _lastSearchTimer = new Timer(o =>
            {
                var searchState = o as SearchState;
                var asyncCall = new GetMatchesDelegate(UpdateMatchesAsync);
                asyncCall.BeginInvoke(searchState.SearchText, searchState.RestrictionId, searchState.CurrentCulture,searchState.AsyncOperation, ar =>
                {
                    try
                    {
                        asyncCall.EndInvoke(ar);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("autocomplete lookup failed: " + ex.Message);
                        lock (_currentLookups)
                        {
                            if (_currentLookups.Any() && _currentLookups.Last() == searchState.AsyncOperation)
                                _currentLookups.Clear();
                        }
                    }
                }, null);
            }, state, 500, Timeout.Infinite);
        }

        /// <summary>
        /// Drops the pending timer and any running lookups, so none of them publish results.
        /// </summary>
        private void CancelPendingLookup()
        {
            if (_lastSearchTimer != null)
            {
                _lastSearchTimer.Dispose();
                _lastSearchTimer = null;
            }
            lock (_currentLookups)
            {
                _currentLookups.Clear();
            }
        }

        private delegate void GetMatchesDelegate(string searchText, string restrictionId, CultureInfo culture, AsyncOperation asyncOp);

        /// <summary>
        /// Bundles the lookup arguments into the timer's single state object.
        /// </summary>
        private class SearchState
        {
            public string SearchText { get; set; }
            public string RestrictionId { get; set; }
            public AsyncOperation AsyncOperation { get; set; }
            public CultureInfo CurrentCulture { get; set; }
        }

        /// <summary>
        /// Runs the source query off the UI thread and publishes the result only if it is still the
        /// newest request. Example: lookups A then B are both running. If A finishes first, it is
        /// not last and is dropped. If B finishes first, it posts and clears the list, so A later
        /// finds the list empty and is dropped.
        /// </summary>
        private void UpdateMatchesAsync(string searchText, string restrictionId, CultureInfo currentCulture, AsyncOperation asyncOp)
        {
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            var items = Source.GetMatches(searchText, restrictionId);
            lock (_currentLookups)
            {
                if (!_currentLookups.Any() || _currentLookups.Last() != asyncOp)
                {
                    return;
                }
                
                SendOrPostCallback callback = o =>
                {
                    Items = items;
                };
                // Post runs the assignment on the UI thread, where the Items setter opens the
                // popup.
                asyncOp.Post(callback, items);
                _currentLookups.Clear();
           }
        }

        /// <summary>
        /// Return is marked handled on key-down while the popup is open, so the window does not act
        /// on it; the selection itself is committed on key-up.
        /// </summary>
        private void CompleteBox_KeyDown(object sender, KeyEventArgs args)
        {
            if (popupBox.IsOpen && args.Key == Key.Return)
            {
                args.Handled = true;
            }
        }

		/// <summary>
		/// The first click into an unfocused box only focuses it and is swallowed, so the click
		/// placing the caret does not undo the select-all from GotFocus.
		/// </summary>
		private void completeBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (!completeBox.IsKeyboardFocusWithin)
			{
				completeBox.Focus();
				e.Handled = true;
			}			
		}

        /// <summary>
        /// Keeps the placeholder in step with the text: shown for an empty box, hidden otherwise.
        /// </summary>
        private void CompleteBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }

            TextBox textBox = sender as TextBox;

            if (textBox.Text == null || textBox.Text == String.Empty)
            {
                ShowPlaceholder = true;
            }
            else
            {
                ShowPlaceholder = false;
            }
            e.Handled = true;
        }
    }
}
