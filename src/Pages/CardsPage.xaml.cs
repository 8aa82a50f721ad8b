/*
 * Page listing every card: it copies BrireliaCard.AllCards into an observable collection and binds
 * the page to itself.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ZalraVex.Languages;
using System.Collections.ObjectModel;
using ZalraVex.Model;

namespace ZalraVex.Pages;

public partial class CardsPage : BasePage
{
    private ObservableCollection<BrireliaCard> allCards;
    public ObservableCollection<BrireliaCard> AllCards
    {
        get => allCards;
        set
        {
            allCards = value;
            // Raises the change notification so bindings pick up a replaced collection.
            OnPropertyChanged();
        }
    }
    
    public CardsPage()
	{
        AllCards = new ObservableCollection<BrireliaCard>(BrireliaCard.AllCards);

        BindingContext = this;

        // The collection and binding context are set before InitializeComponent builds the XAML.
        InitializeComponent();
	}
}
