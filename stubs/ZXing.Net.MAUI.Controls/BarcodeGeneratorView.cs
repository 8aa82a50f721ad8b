// Stand-in for the BarcodeGeneratorView of the ZXing.Net.MAUI.Controls package, which the NuGet
// registry here doesn't serve. The encoding is handed on to the ZXing.Net package; Bars holds the
// modules of the code (true = black) for the renderer, which is the host's.
using ZXing.OneD;

namespace ZXing.Net.Maui
{
    public enum BarcodeFormat
    {
        Code128
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class BarcodeGeneratorView : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(BarcodeGeneratorView));

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(BarcodeFormat), typeof(BarcodeGeneratorView), BarcodeFormat.Code128);

        public BarcodeFormat Format
        {
            get => (BarcodeFormat)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        /// <summary>
        /// The bars of Value in Format; empty when there is no value.
        /// </summary>
        public bool[] Bars => string.IsNullOrEmpty(Value) ? [] : new Code128Writer().encode(Value);
    }
}
