// Stand-in for the ETS SDK: the enumerations and the add-in view that UpdateTool uses.
using System.Collections.Generic;
using System.Windows;
using Knx.Ets.Sdk.Project;

namespace Knx.Ets.Common.Types.Enumerations
{
    public enum PropType { vstring, PDT_UNSIGNED_INT, PDT_FUNCTION, PDT_MAX_APDU_LENGTH }
}

namespace Knx.Ets.Sdk.PlugIn
{
    public enum LoadDeviceOptions { LoadAll }
}

namespace Knx.Ets.Sdk.AddIns.AddInViews
{
    public interface IInitializationContext
    {
        Project.Project Project { get; }
    }

    /// <summary>The view that a device configuration add-in implements; ETS calls it for a device's panel.</summary>
    public interface IDeviceConfigurationAddIn
    {
        void Initialize(IInitializationContext context);

        FrameworkElement GetDcaUi(IEnumerable<Device> devices);
    }
}
