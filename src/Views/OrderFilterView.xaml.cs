/*
 * A collapsible sort selector with three items, each shown as ascending, descending or inactive.
 * CurrentStatus is a two-way bindable value naming one item and one direction. Every change to it
 * goes through OnStatusChanged to UpdateStatus, which sets the three child items and runs
 * StatusChangedCommand with the new status. Tapping an item reverses its direction or selects it
 * ascending. ToggleAsync opens or closes the view by animating its vertical scale.
 */
using System.Windows.Input;

namespace ZalraVex.Views;

public partial class OrderFilterView : ContentView
{
	public static BindableProperty FirstItemTitleProperty = BindableProperty.Create(nameof(FirstItemTitle), typeof(string), typeof(OrderFilterView));
    public string FirstItemTitle
    {
        get => (string)GetValue(FirstItemTitleProperty);
        set => SetValue(FirstItemTitleProperty, value);
    }
	public static BindableProperty SecondItemTitleProperty = BindableProperty.Create(nameof(SecondItemTitle), typeof(string), typeof(OrderFilterView));
    public string SecondItemTitle
    {
        get => (string)GetValue(SecondItemTitleProperty);
        set => SetValue(SecondItemTitleProperty, value);
    }
    public static BindableProperty ThirdItemTitleProperty = BindableProperty.Create(nameof(ThirdItemTitle), typeof(string), typeof(OrderFilterView));
    public string ThirdItemTitle
    {
        get => (string)GetValue(ThirdItemTitleProperty);
        set => SetValue(ThirdItemTitleProperty, value);
    }
    /// <summary>
    /// Defaults to FirstAsc and binds two-way, so an order chosen by tapping is written back to the
    /// bound source.
    /// </summary>
    public static BindableProperty CurrentStatusProperty = BindableProperty.Create(nameof(CurrentStatus), typeof(FilterStatus), typeof(OrderFilterView), defaultValue: FilterStatus.FirstAsc, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnStatusChanged);
    public FilterStatus CurrentStatus
    {
        get => (FilterStatus)GetValue(CurrentStatusProperty);
        set => SetValue(CurrentStatusProperty, value);
    }
    public static BindableProperty StatusChangedCommandProperty = BindableProperty.Create(nameof(StatusChangedCommand), typeof(ICommand), typeof(OrderFilterView));
    public ICommand StatusChangedCommand
    {
        get => (ICommand)GetValue(StatusChangedCommandProperty);
        set => SetValue(StatusChangedCommandProperty, value);
    }


    /// <summary>
    /// Holds Open, Close or Moving; while Moving, ToggleAsync ignores calls so animations never
    /// overlap.
    /// </summary>
    private VisibilityStatus visibility;

    public OrderFilterView()
    {
        InitializeComponent();
        // Called directly because the change callback does not run for the default value; a
        // command that is not yet bound is skipped by the null check.
        UpdateStatus();
        // Starts collapsed and hidden, matching the Close state that ToggleAsync reads.
        ScaleY = 0;
        visibility = VisibilityStatus.Close;
        IsVisible = false;
    }

    private void UpdateStatus()
    {
        // An item shows Asc or Desc only when CurrentStatus names it, otherwise None; for example,
        // SecondDesc gives None, Desc, None.
        firstItem.CurrentStatus = CurrentStatus == FilterStatus.FirstAsc ? FilterItemStatus.Asc : (CurrentStatus == FilterStatus.FirstDesc ? FilterItemStatus.Desc : FilterItemStatus.None);
        secondItem.CurrentStatus = CurrentStatus == FilterStatus.SecondAsc ? FilterItemStatus.Asc : (CurrentStatus == FilterStatus.SecondDesc ? FilterItemStatus.Desc : FilterItemStatus.None);
        thirdItem.CurrentStatus = CurrentStatus == FilterStatus.ThirdAsc ? FilterItemStatus.Asc : (CurrentStatus == FilterStatus.ThirdDesc ? FilterItemStatus.Desc : FilterItemStatus.None);
        StatusChangedCommand?.Execute(CurrentStatus);
    }

    private void FirstItem_Tapped(object sender, TappedEventArgs e)
    {
        // Only the active ascending item flips to descending; any other status, including
        // FirstDesc, becomes FirstAsc. The other two handlers follow the same rule.
        CurrentStatus = CurrentStatus == FilterStatus.FirstAsc ? FilterStatus.FirstDesc : FilterStatus.FirstAsc;
    }

    private void SecondItem_Tapped(object sender, TappedEventArgs e)
    {
        CurrentStatus = CurrentStatus == FilterStatus.SecondAsc ? FilterStatus.SecondDesc : FilterStatus.SecondAsc;
    }

    private void ThirdItem_Tapped(object sender, TappedEventArgs e)
    {
        CurrentStatus = CurrentStatus == FilterStatus.ThirdAsc ? FilterStatus.ThirdDesc : FilterStatus.ThirdAsc;
    }

    public async Task ToggleAsync()
    {
        if (visibility == VisibilityStatus.Moving)
        {
            return;
        }

        var oldVisibility = visibility;
        // Made visible before the animation so that opening from scale 0 to 1 can be seen.
        IsVisible = true;
        visibility = VisibilityStatus.Moving;
        // Scales to 0 when closing or to 1 when opening, over 150 ms.
        await this.ScaleYTo(oldVisibility == VisibilityStatus.Open ? 0 : 1, 150);
        visibility = oldVisibility == VisibilityStatus.Open ? VisibilityStatus.Close : VisibilityStatus.Open;
        // The view is hidden only after a closing animation has finished.
        IsVisible = visibility != VisibilityStatus.Close;

    }

    public static void OnStatusChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callback is static, so it casts the bindable to find the instance whose status
        // changed.
        if (bindable is OrderFilterView view)
        {
            view.UpdateStatus();
        }
    }
}
