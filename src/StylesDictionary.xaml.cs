namespace ZalraVex
{
    public partial class StylesDictionary : ResourceDictionary
    {
        public StylesDictionary()
        {
            InitializeComponent();

            // The list cells are built in code, in StylesDictionary.Templates.cs.
            Add("clubItemTemplate", new DataTemplate(LoadClubItemTemplate));
            Add("clubCouponItemTemplate", new DataTemplate(LoadPassItemTemplate));
        }
    }
}
