/*
 * Contract for page view models that handle data events and page activity.
 */
using Fieldbus.DAL;

namespace Fieldbus.Configuration.ViewModel
{
    public interface IViewModel
    {
        void Execute(ref DataEventArgs args);

        bool Clean();

        bool IsPageActive { get; set; }
    }
}
