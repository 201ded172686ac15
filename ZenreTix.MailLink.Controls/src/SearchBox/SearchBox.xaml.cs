/*
 * Text box that suggests CRM records as the user types and shows placeholder text when it is
 * empty. Key presses decide whether a new search is needed. UpdateMatches then waits half a second
 * on a one-shot timer, restarting the wait for each new search, and runs the lookup on a worker
 * thread through an asynchronous delegate call. Only the most recently started lookup publishes
 * its result: it posts the result back to the thread that started it, where Items is set and
 * ItemsChanged fires. Text changes and loss of focus switch the placeholder state, and the
 * placeholder template is formatted with PlaceholderEntity whenever either property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using ZenreTix.MailLink.Core;
using System.Diagnostics;
using ZenreTix.MailLink.Controls.Autocomplete;

namespace ZenreTix.MailLink.Controls.SearchBox
{
	/// <summary>
	/// Interaction logic for SearchBox.xaml
	/// </summary>
	public partial class SearchBox : UserControl, INotifyPropertyChanged
	{
		ICollection<Match> _items;

		public static readonly DependencyProperty PlaceholderTextProperty =
			DependencyProperty.Register("PlaceholderText", typeof(string), typeof(SearchBox), 
			new PropertyMetadata(string.Empty, OnPlaceholderTextUpdate));

		/// <summary>
		/// The message to display in the background of the control (watermark)
		/// if the user does not enter anything.
		/// </summary>
		public string PlaceholderText
		{
			get { return (string)GetValue(PlaceholderTextProperty); }
			set { SetValue(PlaceholderTextProperty, value); }
		}

		/// <summary>
		/// Shares OnPlaceholderTextUpdate with PlaceholderText, so the template is formatted
		/// whichever of the two is set last.
		/// </summary>
		public static readonly DependencyProperty PlaceholderEntityProperty =
			DependencyProperty.Register("PlaceholderEntity", typeof(string), typeof(SearchBox),
			new UIPropertyMetadata(string.Empty, OnPlaceholderTextUpdate));
		


		/// <summary>
		/// Returns early when the new value is empty. Otherwise, if the text still contains {0} and
		/// an entity is set, it formats the text and stores the result. That store re-enters this
		/// callback, which then finds no {0} unless the entity supplied one. For example, "Search
		/// {0}" with entity "contacts" becomes "Search contacts". The template is overwritten, so a
		/// later entity change can't reformat it.
		/// </summary>
		private static void OnPlaceholderTextUpdate(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			if (string.IsNullOrEmpty(args.NewValue as string))
				return;

			string placeholderText = (string)o.GetValue(PlaceholderTextProperty);
			string placeholderEntity = (string)o.GetValue(PlaceholderEntityProperty);
			if (placeholderText.Contains("{0}") && !string.IsNullOrEmpty(placeholderEntity))
			{
				placeholderText = string.Format(placeholderText, placeholderEntity);
				o.SetValue(PlaceholderTextProperty, placeholderText);
			}
		}


		public static readonly DependencyProperty ShowPlaceholderProperty =
			DependencyProperty.Register("ShowPlaceholder", typeof(bool), typeof(SearchBox),
			new PropertyMetadata(false));
		
		/// <summary>
		/// If true we show the control in the "placeholder" (watermark) state, with it's grey background and other text
		/// </summary>
		public bool ShowPlaceholder
		{
			get { return (bool)GetValue(ShowPlaceholderProperty); }
			// WPF bindings and styles set the dependency property directly and skip this wrapper,
			// so the ClearValue and notification below happen only when code assigns the property.
			set
			{
				SetValue(ShowPlaceholderProperty, value);

				// cause rebind, because we don't want to remove the actual binding (we need to update it later):
				if (value)
					completeBox.ClearValue(TextBox.TextProperty);

				OnPropertyChanged("ShowPlaceholder");
			}
		}

		/// <summary>
		/// The default Match in the metadata is a single instance shared by every SearchBox that
		/// doesn't set its own.
		/// </summary>
		public static readonly DependencyProperty RestrictionCriteriaProperty =
			DependencyProperty.Register("RestrictionCriteria", typeof(Match), typeof(SearchBox), new PropertyMetadata(new Match { Id = "" }));

		/// <summary>
		/// The Match that is used to restrict the search on this control.
		/// </summary>
		public Match RestrictionCriteria
		{
			get { return (Match)GetValue(RestrictionCriteriaProperty); }
			set { SetValue(RestrictionCriteriaProperty, value); }
		}


		public static readonly DependencyProperty RestrictionCriteriaFieldProperty =
			DependencyProperty.Register("RestrictionCriteriaField", typeof(string), typeof(SearchBox), new PropertyMetadata(string.Empty));

		/// <summary>
		/// If specified, indicates which Criteria property to use
		/// </summary>
		public string RestrictionCriteriaField
		{
			get { return (string)GetValue(RestrictionCriteriaFieldProperty); }
			set { SetValue(RestrictionCriteriaFieldProperty, value); }
		}


		public static readonly DependencyProperty IsContactSearchProperty =
			DependencyProperty.Register("IsContactSearch", typeof(bool), typeof(SearchBox), new PropertyMetadata(false));

		public bool IsContactSearch
		{
			set { SetValue(IsContactSearchProperty, value); OnPropertyChanged("IsContactSearch"); }
			get { return (bool)GetValue(IsContactSearchProperty); }
		}


		IAutocompleteSource _source;
		public IAutocompleteSource Source
		{
			get { return _source; }
			set 
			{ 
				_source = value;
				this.OnPropertyChanged("Source");
			}
		}


		/// <summary>
		/// A message to be displayed in the background if the user starts to type
		/// </summary>
		public string PlaceholderEntity
		{
			get { return (string)GetValue(PlaceholderEntityProperty); }
			set { SetValue(PlaceholderEntityProperty, value); }
		}


		/// <summary>
		/// The items to be displayed as Autocomplete suggestions
		/// </summary>
		public ICollection<Match> Items
		{
			get { return _items; }
			set
			{
				_items = value;
				this.OnPropertyChanged("Items");
				if (ItemsChanged != null)
					ItemsChanged(this);
			}
		} 


		public SearchBox()
		{
			InitializeComponent();

			// Makes bindings in the control's XAML resolve against this control's own properties.
			DataContext = this;
			
			// Set after InitializeComponent because the setter uses completeBox.
			ShowPlaceholder = true;

			_items = new System.Collections.ObjectModel.Collection<Match>(); 
		}

		/// <summary>
		/// A field of "Id" yields Id and "ParentId" yields ParentId. Any other value, including the
		/// default empty string, yields Text. A null criteria gives an empty restriction.
		/// </summary>
		protected string GetRestrictionValue()
		{
			if (RestrictionCriteria == null)
				return "";

			if (RestrictionCriteriaField == "Id")
				return RestrictionCriteria.Id;
			else if (RestrictionCriteriaField == "ParentId")
				return RestrictionCriteria.ParentId;
			else
				return RestrictionCriteria.Text;
		}

		private void CompleteBox_GotFocus(object sender, RoutedEventArgs e)
		{
			TextBox box = sender as TextBox;
			System.Diagnostics.Trace.WriteLine(string.Format("got focus {0} {1} ", box.Text, ShowPlaceholder.ToString()));

			SelectAll();
		}

		void SelectAll()
		{
			if (!string.IsNullOrEmpty(completeBox.Text))
				completeBox.SelectAll();
		}

		private void CompleteBox_LostFocus(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("lost focus");
			// Returns to the placeholder state when the user leaves the box empty, or with text
			// equal to the placeholder itself.
			if (!ShowPlaceholder)
			{
				if (completeBox.Text == PlaceholderText || completeBox.Text.Length == 0)
				{
					ShowPlaceholder = true;
				}
			}
		}

		public delegate void ItemsChangedHandler(object sender);
		public event ItemsChangedHandler ItemsChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}

		private void CompleteBox_KeyUp(object sender, KeyEventArgs e)
		{
			// Compares trimmed text before the empty-text reset below, so trailing spaces and keys
			// that don't edit the text, such as arrows, don't start a search.
			bool changed = _lastSearchText != completeBox.Text.Trim();
			// Emptying the box clears the suggestions and forgets the last search, so typing the
			// same text again searches again.
			if (completeBox.Text.Length == 0)
			{
				lock (_currentLookups)
				{
					_currentLookups.Clear();
				}
				Items = new List<Match>();
				_lastSearchText = string.Empty;
			}

			// Needs at least two non-space characters: typing "a" does nothing, and "ab" schedules
			// a search.
			if (changed && completeBox.Text.Trim().Length > 1 && Source != null)
			{
				_lastSearchText = completeBox.Text.Trim();
				UpdateMatches(_lastSearchText, GetRestrictionValue());
			}
		}

		delegate void GetMatchesDelegate(string searchText, string restrictionId, System.Globalization.CultureInfo culture, AsyncOperation asyncOp);

		List<AsyncOperation> _currentLookups = new List<AsyncOperation>();

		private void UpdateMatches(string searchText, string restrictionId)
		{
			// CreateOperation captures the current SynchronizationContext, here the UI thread's,
			// so Post later runs on that thread.
			AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(Guid.NewGuid());

			// Disposing the previous timer cancels a pending search that hasn't fired yet. A
			// callback that has already fired still runs; the _currentLookups check filters its
			// result.
			if (_lastSearchTimer != null)
			{
				_lastSearchTimer.Dispose();
				_lastSearchTimer = null;
			}

			var searchState = new SearchState {
				SearchText = searchText, 
				RestrictionId = restrictionId, 
				CurrentCulture = Thread.CurrentThread.CurrentUICulture,
				AsyncOperation = asyncOp
			};

			// Every scheduled lookup is registered here; the last entry is the newest search.
			lock (_currentLookups)
			{
				_currentLookups.Add(asyncOp);
			}

			// Due after 500 ms with no period, so it fires once, on a thread-pool thread. The
			// field keeps it referenced until it is replaced.
			_lastSearchTimer = new Timer((o) =>
			{
				SearchState state = (o as SearchState);
				GetMatchesDelegate del = new GetMatchesDelegate(UpdateMatchesAsync);
				del.BeginInvoke(state.SearchText, state.RestrictionId, state.CurrentCulture, state.AsyncOperation, ar =>
				{
					try
					{
						del.EndInvoke(ar);
					}
					catch (Exception ex)
					{
						Trace.WriteLine("autocomplete lookup failed: " + ex.Message);
						lock (_currentLookups)
						{
							if (_currentLookups.Any() && _currentLookups.Last() == state.AsyncOperation)
								_currentLookups.Clear();
						}
					}
				}, null);
			}, searchState, 500, Timeout.Infinite);
		}

		private class SearchState
		{
			public string SearchText { get; set; }
			public string RestrictionId { get; set; }
			public AsyncOperation AsyncOperation { get; set; }
			public System.Globalization.CultureInfo CurrentCulture { get; set; }
		}

		/// <summary>
		/// This is the async version. The timer-delay is above this level.
		/// </summary>
		private void UpdateMatchesAsync(string searchText, string restrictionId, System.Globalization.CultureInfo currentCulture, AsyncOperation asyncOp)
		{
			// Applies the UI culture captured when the search was scheduled, so culture-dependent
			// work in Source matches the interface language.
			Thread.CurrentThread.CurrentUICulture = currentCulture;

			// fetch these in the worker thread:
			ICollection<Match> items = Source.GetMatches(searchText, restrictionId);

			lock (_currentLookups)
			{
				// Publishes only if this operation is still the newest one registered. Older
				// lookups that finish later, and any lookup finishing after the list was cleared,
				// are dropped, so a stale result can't overwrite a newer one.
				if (_currentLookups.Any() && _currentLookups.Last() == asyncOp)
				{
					// Items is assigned inside the posted callback, so the setter and its
					// PropertyChanged and ItemsChanged run on the UI thread.
					SendOrPostCallback cb = delegate(object o) { Items = items; };
					asyncOp.Post(cb, items);
					_currentLookups.Clear();
				}
			}
		}

		Timer _lastSearchTimer;
		/// <summary>
		/// Starts null, so the first key press always counts as changed.
		/// </summary>
		string _lastSearchText;

		private void CompleteBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (sender == null)
				return;

			TextBox box = sender as TextBox;
			// Any non-empty text leaves the placeholder state. Empty text enters it, which also
			// clears the TextBox's local Text value.
			if (box.Text == null || box.Text == string.Empty)
				ShowPlaceholder = true;
			else
				ShowPlaceholder = false;
		}
	}
}
