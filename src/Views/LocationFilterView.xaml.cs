/*
 * A location picker whose selected WorldLocation, Italy by default, binds two-way; a tap passes
 * through ItemTappedCommand into SelectedItem, and each change goes on to ItemChangedCmd.
 * Assigning ItemChangedCmd also runs it once with the current selection, so the handler gets the
 * starting value without a tap.
 */
using ZalraVex.Model;
using System.Windows.Input;

namespace ZalraVex.Views;
public partial class LocationFilterView : ContentView
{
    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create("SelectedItem", typeof(WorldLocation), typeof(LocationFilterView), WorldLocation.Italy, propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);
    public WorldLocation SelectedItem
    {
        get => (WorldLocation)GetValue(SelectedItemProperty);

        set => SetValue(SelectedItemProperty, value);
    }

    public static readonly BindableProperty AllFiltersVisibleProperty =
        BindableProperty.Create("AllFiltersVisible", typeof(bool), typeof(LocationFilterView), true, defaultBindingMode: BindingMode.TwoWay);
    public bool AllFiltersVisible
    {
        get => (bool)GetValue(AllFiltersVisibleProperty);
        set => SetValue(AllFiltersVisibleProperty, value);
    }

    private ICommand itemChangedCmd;
    public ICommand ItemChangedCmd
    {
        get => itemChangedCmd;
        set
        {
            itemChangedCmd = value;
            value.Execute(SelectedItem);
        }
    }

    public LocationFilterView()
    {
        // The tap parameter is cast to WorldLocation, and OnItemTapped decides whether the
        // selection changes.
        ItemTappedCommand = new Command((item) => OnItemTapped((WorldLocation)item));
        InitializeComponent();
    }

    private void OnItemTapped(WorldLocation itemLocation)
    {
        // Tapping the location that is already selected leaves SelectedItem as it is, so no change
        // callback fires.
        if (itemLocation != SelectedItem)
            SelectedItem = itemLocation;
    }

    public ICommand ItemTappedCommand { get; }

    public static void OnSelectedItemChanged(BindableObject bindableObject, object oldValue, object newValue)
    {
        if (oldValue == newValue) return;
        LocationFilterView me = (LocationFilterView)bindableObject;
        // Changes made before ItemChangedCmd is assigned are not reported to any handler.
        me.ItemChangedCmd?.Execute(newValue);
    }
}
