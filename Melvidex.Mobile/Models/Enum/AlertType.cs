/*
 * Enumerates alert colors, numbered from zero in declaration order.
 */
namespace Melvidex.Mobile.Models.Enum
{
    public enum AlertType
    {
        None,
        Blue,
        Red,
        Gray,
        Black,
        Brown,
        Yellow,
        Amber,
        Pink,
        Green,
        Silver,
        White,
        /// <summary>
        /// Alias of None, so both equal zero.
        /// </summary>
        Default = None
    }
}
