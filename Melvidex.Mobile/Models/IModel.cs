/*
 * An empty marker interface: implementing it adds no members to a type.
 */
namespace Melvidex.Mobile.Models
{
    public interface IModel
    {
    }
}
