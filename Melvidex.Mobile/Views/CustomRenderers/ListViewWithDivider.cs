/*
 * A ListView subtype adding a bindable divider colour and an AndroidNonClickable flag. Neither
 * value is read in this class.
 */
using Melvidex.Mobile.Resources;
using Xamarin.Forms;

namespace Melvidex.Mobile.Views.CustomRenderers
{
    public class ListViewWithDivider : ListView
    {
        public static readonly BindableProperty DividerColorProperty = BindableProperty.Create(
            propertyName: nameof(DividerColor),
            returnType: typeof(Color),
            declaringType: typeof(ListViewWithDivider),
            defaultValue: ColorResources.ListDividerColor
        );

        public Color DividerColor
        {
            get => (Color)GetValue(DividerColorProperty);
            set => SetValue(DividerColorProperty, value);
        }

        /// <summary>
        /// This is not bindable: XAML can set it as a literal value, but a binding cannot target
        /// it.
        /// </summary>
        public bool AndroidNonClickable { get; set; }

        public ListViewWithDivider()
        {
        }
    }
}
