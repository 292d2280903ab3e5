/*
 * Drives a chooser over a list of product specs in which one entry at a time is checked, tracked
 * by the position _selectedIndex. SelectFirstItem, the left and right commands and a clicked item
 * each move that position and then call SetSelected, which rewrites IsChecked on every item. A
 * click also closes the window with an OK result, and SelectedProduct reads back the checked item.
 */
using Prism.Commands;
using MiveDor.Cashier.Model.Product;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels
{
	public class MultiSpecProductChooseViewModel : MiveDorViewModelBase
	{
		private int _selectedIndex = 0;

		private string productName;
		private List<SelectableProductModel> products;

		public MultiSpecProductChooseViewModel() : base(null)
		{
		}

		public string ProductName
		{
			get
			{
				return productName;
			}
			set
			{
				if (string.Equals(productName, value, StringComparison.Ordinal))
				{
					return;
				}
				productName = value;
				OnPropertyChanged(() => ProductName);
			}
		}

		public List<SelectableProductModel> Products
		{
			get
			{
				return products;
			}

			set
			{
				if (Equals(products, value))
				{
					return;
				}
				products = value;
				OnPropertyChanged(() => Products);
				// These named bindings are refreshed by string whenever the list is replaced.
				OnPropertyChanged("Visible1");
				OnPropertyChanged("Visible2");
				OnPropertyChanged("Visible3");
				OnPropertyChanged("Left4Visible");
			}
		}

		public SelectableProductModel SelectedProduct
		{
			get
			{
				// Returns null when no item is checked, for example before SelectFirstItem has
				// run.
				return Products.Find(o => o.IsChecked);
			}
		}

		public ICommand MoveLeftCommand => new DelegateCommand(MoveLeft);

		public ICommand MoveRightCommand => new DelegateCommand(MoveRight);

		public ICommand ItemClickedCommand => new DelegateCommand<SelectableProductModel>(ItemClicked);

		private void ItemClicked(SelectableProductModel product)
		{
			// If the product is not in the list, IndexOf gives -1 and SetSelected leaves nothing
			// checked.
			_selectedIndex = Products.IndexOf(product);
			SetSelected();
			CloseWindowOk();
		}

		public void SelectFirstItem()
		{
			_selectedIndex = 0;
			SetSelected();
		}

		private void MoveLeft()
		{
			// Stops at index 0; pressing left there just re-applies the current selection.
			if (_selectedIndex - 1 > -1)
			{
				_selectedIndex--;
			}
			SetSelected();
		}

		private void MoveRight()
		{
			if (_selectedIndex + 1 < Products.Count)
			{
				_selectedIndex++;
			}
			SetSelected();
		}

		private void SetSelected()
		{
			foreach (var product in Products)
			{
				product.IsChecked = (Products.IndexOf(product) == _selectedIndex);
			}
		}
	}
}
