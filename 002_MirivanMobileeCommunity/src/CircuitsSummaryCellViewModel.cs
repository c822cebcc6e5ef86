/*
 * Models either one row of a circuit summary list or the list itself. Factory methods build
 * section headers, which carry a title, or circuit cells, which wrap a ProximityElement; the
 * public constructor wraps such rows into a collection model. Only the collection model wires
 * commands: selecting by index resolves a row, skips headers, records it as SelectedCell and asks
 * the tour router to open that circuit, while deselection clears SelectedCell.
 */
using Mirivan.Mobile.Toolkit;

using Newtonsoft.Json;

using ReactiveUI;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;

namespace Mirivan.Mobile.eCommunity
{
	public class CircuitsSummaryCellViewModel : DisposableViewModel
	{
		private bool _sectionOpened;

		/// <summary>
		/// Shared by all factory methods: a header gets a title and a null ProximityElement, a
		/// circuit cell the reverse. Neither gets Cells or the selection commands, so
		/// SelectCellAtIndex and DeselectSelectedCell stay null on them.
		/// </summary>
		private CircuitsSummaryCellViewModel ( ProximityElement<CircuitViewModel> proximityElementOfCircuitViewModel, string sectionHeaderTitle , bool isSectionHeader)
		{
			ProximityElementOfCircuitViewModel = proximityElementOfCircuitViewModel;
			SectionHeaderTitle = sectionHeaderTitle;
			IsSectionHeader = isSectionHeader;

			// used to manage opening and closing of sections
			SectionOpened = false;

			IsCollection = false;
		}

		/// <summary>
		/// Collection form: the two commands are built only here, so only instances made through
		/// this constructor can select or deselect rows.
		/// </summary>
		public CircuitsSummaryCellViewModel ( List<CircuitsSummaryCellViewModel> cells )
		{
			Cells = cells;

			IsCollection = true;
			IsSectionHeader = false;

			SetupSelection();

			SetupDeselection();
		}

		void SetupDeselection ()
		{
			var deselectCommand = ReactiveCommand.Create();
			// Both the command and its subscription are registered, so disposing this model tears
			// them down.
			RegisterDisposable(deselectCommand);

			RegisterDisposable(deselectCommand.Subscribe(
				_ =>
				{
					SelectedCell = null;
				}));

			DeselectSelectedCell = deselectCommand;
		}


		void SetupSelection ( )
		{
			var selectCellCommand = ReactiveCommand.Create ( );
			RegisterDisposable ( selectCellCommand );

			// Drops parameters that are not uint, a null Cells list and indices past the end. With
			// 4 cells, index 4 is ignored and index 2 yields Cells[2]; being uint, the index can
			// never be negative.
			var validCellSelection = selectCellCommand
				.Where ( x => x is uint && Cells != null )
				.Cast<uint> ( )
				.Where ( index => index < Cells.Count )
				.Select ( index => Cells[ ( int ) index ] );

			// Section headers get neither a selection nor navigation; for circuit rows,
			// SelectedCell is set before the router is called.
			RegisterDisposable(validCellSelection.Where(cell => !cell.IsSectionHeader)
				.Do ( cell => SelectedCell = cell )
				.Subscribe(cell => DI.GetService<ITourRouter>( null ).NavigateToCircuit ( cell.CircuitViewModel, true ) ));

			// Decorate exposes the untyped command as ICommand<uint>; the runtime type check above
			// still filters what arrives.
			SelectCellAtIndex = selectCellCommand.Decorate<uint> ( );
		}

		public List<CircuitsSummaryCellViewModel> Cells
		{
			get;
			private set;
		}

		/// <summary>
		/// Builds "area distance" with only the distance part bold. Call it only on circuit cells,
		/// since headers have no ProximityElement. A negative Distance blanks the distance, so a
		/// cell made from a bare CircuitViewModel (distance -1) shows the area followed by a space.
		/// </summary>
		public AttributedString GetAreaAndDistance ( )
		{
			var area = CircuitViewModel.DiscoveryViewModel.Area;

			var distance = ProximityElementOfCircuitViewModel.FormattedDistance;
			if (ProximityElementOfCircuitViewModel.Distance < 0) distance = "";

			var text = string.Format ( "{0} {1}", area, distance );
			var attrText = new AttributedString ( text );
			attrText.AddAttributes ( new StringAttributes {Bold = true}, text.RangeOfText ( distance ) );
			return attrText;
		}

		public ProximityElement<CircuitViewModel> ProximityElementOfCircuitViewModel
		{
			get;
			private set;
		}

		/// <summary>
		/// Null for section headers, whose ProximityElement is null.
		/// </summary>
		public CircuitViewModel CircuitViewModel
		{
			get
			{
				if ( ProximityElementOfCircuitViewModel == null )
				{
					return null;
				}
				return ProximityElementOfCircuitViewModel.Element;
			}
		}

		public string SectionHeaderTitle
		{
			get;
			private set;
		}

		public bool IsSectionHeader
		{
			get;
			private set;
		}

		public bool IsCollection
		{
			get;
			private set;
		}

		public bool IsSearch
		{
			get;
			private set;
		}

		public bool SectionOpened
		{
			get { return _sectionOpened; }
			private set
			{
				this.RaiseAndSetIfChanged ( ref _sectionOpened, value );
			}
		}

		public static CircuitsSummaryCellViewModel CreateSection ( string title )
		{
			return new CircuitsSummaryCellViewModel ( null, Assert.ThrowIfNull ( title, "title" ), true );
		}

		public static CircuitsSummaryCellViewModel CreateCell ( ProximityElement<CircuitViewModel> circuitViewModel )
		{
			return new CircuitsSummaryCellViewModel ( Assert.ThrowIfNull ( circuitViewModel, "circuitViewModel" ), null, false );
		}

		/// <summary>
		/// With no known proximity the distance is -1, which GetAreaAndDistance treats as absent.
		/// </summary>
		public static CircuitsSummaryCellViewModel CreateCell(CircuitViewModel circuitViewModel)
		{
			return new CircuitsSummaryCellViewModel(new ProximityElement<CircuitViewModel>(-1, Assert.ThrowIfNull(circuitViewModel, "circuitViewModel")), null, false);
		}

        /// <summary>
        /// Same as the CircuitViewModel overload, but flags the row through IsSearch, which no
        /// other factory sets.
        /// </summary>
        public static CircuitsSummaryCellViewModel CreateCellForSearch(CircuitViewModel circuitViewModel)
        {
            return new CircuitsSummaryCellViewModel(new ProximityElement<CircuitViewModel>(-1, Assert.ThrowIfNull(circuitViewModel, "circuitViewModel")), null, false) { IsSearch = true };
        }

		/// <summary>
		/// Only headers change SectionOpened; on circuit cells and collections this and
		/// CloseSection do nothing, and a notification is raised only when the value flips.
		/// </summary>
		public void OpenSection ( )
		{
			if ( IsSectionHeader )
			{
				SectionOpened = true;
			}
		}

		public void CloseSection ( )
		{
			if ( IsSectionHeader )
			{
				SectionOpened = false;
			}
		}

		private CircuitsSummaryCellViewModel _selectedCell;

		/// <summary>
		/// Set by index selection and cleared by DeselectSelectedCell; assigning the same cell
		/// again raises no notification.
		/// </summary>
		public CircuitsSummaryCellViewModel SelectedCell
		{
			get { return _selectedCell; }
			set { this.RaiseAndSetIfChanged ( ref _selectedCell, value ); }
		}

		public ICommand<uint> SelectCellAtIndex
		{
			get;
			private set;
		}

		public ICommand DeselectSelectedCell
		{
			get;
			private set;
		}

	}
}
