/*
 * Contract for view models that load their data asynchronously through GetData.
 */
using System.Threading.Tasks;

namespace Melvidex.Mobile.ViewModels
{
    public interface IViewModelGetData
    {
        Task GetData();
    }
}
