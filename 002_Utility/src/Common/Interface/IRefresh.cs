using Utility.Enum;

namespace Utility.Interfaces
{
    /// <summary>
    /// A view of the network settings window that another view switches on or off.
    /// </summary>
    public interface IRefresh
    {
        void RefreshControl(bool isChecked, NetworkViewType networkViewType);
    }
}
